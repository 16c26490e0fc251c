/*
 * Error for a failed cipher, compression or JSON step, chosen by ConvertType, with a matching code
 * and a Japanese detail; NONE sets only the message and leaves code and detail null.
 */
namespace TalsaRa
{
	public class ErrorNetworkDataConvert : ErrorDto
	{
		public enum ConvertType
		{
			NONE,
			CIPHER,
			JSON,
			COMPRESS,
		}

		private ConvertType _type;

		public ErrorNetworkDataConvert (ConvertType type)
		{
			_type = type;
			message = "Data convert error " + type;

			switch (_type) {
			case ConvertType.CIPHER:
				code = NetworkErrorCode.CLIENT_CONVERT_CIPHER;
				detail = "暗号処理でエラーが発生しました";
				break;
			case ConvertType.COMPRESS:
				code = NetworkErrorCode.CLIENT_CONVERT_COMPRESS;
				detail = "圧縮処理でエラーが発生しました";
				break;
			case ConvertType.JSON:
				code = NetworkErrorCode.CLIENT_CONVERT_JSON;
				detail = "JSON処理でエラーが発生しました";
				break;
			}
		}
	}
}
