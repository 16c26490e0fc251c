/*
 * Error code strings kept as constants in a sealed class whose private constructor blocks
 * instances. The client.* codes are the ones assigned by ErrorNetworkDataConvert,
 * ErrorNetworkUnknown and ErrorNetworkDisconnected. The rest cover platform API, device, user,
 * ranking and application errors, plus version-update and reload signals. Because they are const,
 * their values are compiled into every caller, so a change needs callers rebuilt.
 */
namespace TalsaRa
{
    public sealed class NetworkErrorCode
    {

		private NetworkErrorCode ()
		{
		}

		public const string CLIENT_SERVER_NOT_FOUND = "client.server.not_found";
		public const string CLIENT_UNKNOWN_ERROR = "client.unknown_error";
		public const string CLIENT_CONVERT_CIPHER = "client.convert.cipher";
		public const string CLIENT_CONVERT_COMPRESS = "client.convert.compress";
		public const string CLIENT_CONVERT_JSON = "client.convert.json";

		public const string PLATFORM_API_EXPIRED = "api.expired";
		public const string PLATFORM_API_NOT_FOUND = "api.notFound";
		public const string PLATFORM_DEVICE_INVALID_PARAMETER = "device.invalidParameter";
		public const string PLATFORM_DEVICE_NOT_FOUND = "device.notFound";
		public const string PLATFORM_USER_INVALID_PARAMETER = "user.invalidParameter";
		public const string PLATFORM_USER_NOT_FOUND = "user.notFound";
		public const string PLATFORM_RANKING_USER_NOT_FOUND = "ranking.user.notFound";
		public const string PLATFORM_APPLICATION_INVALID_PARAMETER = "application.invalidParameter";
		public const string VERSION_UPDATE_REQUIRED = "version.update_required";
		public const string API_RELOAD_REQUIRED = "api.reload_required";
    }
}
