using TalsaRa;
using TalsaRa.Proteus;

namespace Network
{
    /// <summary>
    /// ログインAPIのレスポンス: hands the dto to the game's response method.
    /// </summary>
    public class LoginResponseAPI<TDto> : ResponseParameterBase<TDto> where TDto : ProteusAPIDto
    {
        IApiResponseMethod<TDto> _response;

        public LoginResponseAPI(IApiResponseMethod<TDto> response)
        {
            _response = response;
        }

        protected override void OnSuccess()
        {
            _response.OnSuccess(data);
        }
    }
}
