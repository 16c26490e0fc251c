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



        protected override void OnError()

        {

            base.OnError();

        }

    }

}
