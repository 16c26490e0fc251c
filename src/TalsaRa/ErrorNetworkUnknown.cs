/*
 * Unknown-error record whose message carries the status code, e.g. "Unknown error[500]".
 */
namespace TalsaRa
{
	public class ErrorNetworkUnknown : ErrorDto
	{
		public ErrorNetworkUnknown (int statusCode)
		{
			code = NetworkErrorCode.CLIENT_UNKNOWN_ERROR;
			message = "Unknown error[" + statusCode + "]";
			detail = "通信中に不明なエラーが発生しました。";
		}
	}
}
