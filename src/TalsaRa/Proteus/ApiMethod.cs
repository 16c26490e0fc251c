/*
 * Pairs one request description with its typed response handler; both are fixed at construction.
 */
namespace TalsaRa.Proteus
{
	public class ApiMethod<T>
	{
		public ApiMethod( IApiRequestMethod request , IApiResponseMethod<T> response )
		{
			this.request = request;
			this.response = response;
		}

		public IApiRequestMethod request { get; private set; }
		public IApiResponseMethod<T> response { get; private set; }
	}
}
