namespace TalsaRa
{
	/// <summary>
	/// Base of every response body that a connection deserializes.
	/// </summary>
	public class ResponseDtoBase
	{
		public ResponseDtoBase()
		{
		}
	}
}
