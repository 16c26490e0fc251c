/*
 * Game-side response method for account migration; OnSuccess passes the dto to the callback given
 * at construction.
 */
using System;

using TalsaRa.Proteus;



namespace Network

{

    /// <summary>

    /// アカウント引き継ぎ API用 レスポンス

    /// </summary>

    public class CheckMigrationResponse : IApiResponseMethod<CheckMigrationResponseDto>

    {

        System.Action<CheckMigrationResponseDto> _onSuccess;



        public CheckMigrationResponse(System.Action<CheckMigrationResponseDto> onSuccess)

        {

            _onSuccess = onSuccess;

        }



        public void OnSuccess(CheckMigrationResponseDto data)

        {

            // A null callback is allowed; the dto is then discarded.
            if (_onSuccess != null)

            {

                _onSuccess(data);

            }

        }

        

        /// <summary>
        /// There is no canned debug reply; this returns null.
        /// </summary>
        public CheckMigrationResponseDto DebugResponse()

        {

            return null;

        }

    }

}
