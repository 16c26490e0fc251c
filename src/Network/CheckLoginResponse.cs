/*
 * Game-side response method for the login check; OnSuccess hands the dto to the callback given at
 * construction.
 */
using System;

using TalsaRa.Proteus;



namespace Network

{

    /// <summary>

    /// ログイン疎通確認APIのリクエストクラスで使う、ゲーム上のレスポンスメソッド定義

    /// </summary>

    public class CheckLoginResponse : IApiResponseMethod<CheckLoginResponseDto>

    {

        System.Action<CheckLoginResponseDto> _onSuccess;



        public CheckLoginResponse(System.Action<CheckLoginResponseDto> onSuccess)

        {

            _onSuccess = onSuccess;

        }



        /// <summary>
        /// A null callback is allowed; the dto is then discarded.
        /// </summary>
        public void OnSuccess(CheckLoginResponseDto data)

        {

            if (_onSuccess != null)

            {

                _onSuccess(data);

            }

        }

        

        /// <summary>
        /// There is no canned debug reply; this returns null.
        /// </summary>
        public CheckLoginResponseDto DebugResponse()

        {

            return null;

        }

    }

}
