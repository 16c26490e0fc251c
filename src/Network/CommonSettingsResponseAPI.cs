/*
 * Response side of the settings call. It keeps the response method it is given and overrides only
 * OnError.
 */
using TalsaRa;

using TalsaRa.Proteus;



namespace Network

{

    /// <summary>

    /// 共通設定取得APIのレスポンスクラス

    /// </summary>

    public class CommonSettingsResponseAPI<TDto> : ResponseParameterBase<TDto> where TDto : ProteusAPIDto

    {

        IApiResponseMethod<TDto> settingResponse;



        public CommonSettingsResponseAPI(IApiResponseMethod<TDto> loginResponse)

        {

            this.settingResponse = loginResponse;

        }



        /// <summary>
        /// Empty and not calling the base, so errors are not passed on from here.
        /// </summary>
        protected override void OnError()

        {

        }

    }

}
