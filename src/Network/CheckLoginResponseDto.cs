/*
 * Login check reply: whether the call succeeded and whether the player is new.
 */
using TalsaRa;



namespace Network

{

    /// <summary>

    /// ログイン疎通確認APIのレスポンスのDTO

    /// </summary>

    public class CheckLoginResponseDto:ProteusAPIDto

    {

        public bool success;

        public bool is_new_player;

    }

}
