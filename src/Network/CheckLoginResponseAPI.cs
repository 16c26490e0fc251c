using TalsaRa;

using TalsaRa.Proteus;



namespace Network

{

    /// <summary>
    /// Keeps the response method but routes errors to the base handler.
    /// </summary>
    public class CheckLoginResponseAPI<TDto> : ResponseParameterBase<TDto> where TDto : ProteusAPIDto

    {

        IApiResponseMethod<TDto> _response;



        /// <summary>

        /// Checks the login response API. レスポンス

        /// </summary>

        public CheckLoginResponseAPI(IApiResponseMethod<TDto> response)

        {

            _response = response;

        }



        /// <summary>
        /// Hands the received dto to the game's response method.
        /// </summary>
        protected override void OnSuccess()
        {
            _response.OnSuccess(data);
        }

        protected override void OnError()

        {

            base.OnError();

        }

    }

}
