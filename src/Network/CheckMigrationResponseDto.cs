/*
 * Migration reply: one flag saying whether the call succeeded.
 */
using TalsaRa;



namespace Network

{

    /// <summary>

    /// アカウント引き継ぎAPIのレスポンスのDTO

    /// </summary>

    public class CheckMigrationResponseDto : ProteusAPIDto

    {

        public bool success;

    }

}
