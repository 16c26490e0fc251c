using TalsaRa;

using TalsaRa.Proteus;



namespace Network

{

    /// <summary>
    /// Error handling is left to the base class.
    /// </summary>
    public class CheckMigrationResponseAPI<TDto> : ResponseParameterBase<TDto> where TDto : ProteusAPIDto

    {

        IApiResponseMethod<TDto> _response;



        /// <summary>

        /// Checks the migration response API. 

        /// </summary>

        public CheckMigrationResponseAPI(IApiResponseMethod<TDto> response)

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
