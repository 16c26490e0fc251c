/*
 * Extends the database error codes with network and IO string constants and turns raw failures
 * into them. FromIOExceptionMessage classifies an IO exception message, and ConvertErrorCode
 * classifies an HTTP status and reports whether the request may be retried. Contains chains to
 * DatabaseErrorCode.Contains, so each subclass widens the accepted set by prefix.
 */
namespace Evvivia
{
    /// <summary>
    /// Adds the evvivia.network. and evvivia.io. groups. Defines matches only these, while Contains also
    /// accepts database codes.
    /// </summary>
    public class DownloadErrorCode : DatabaseErrorCode
    {
        // Network
        public const string NetworkUnknownReason = "evvivia.network.unknown_reason";
        public const string NetworkUnreachable = "evvivia.network.unreachable";
        public const string NetworkCommunication = "evvivia.network.communication";
        public const string NetworkAuthentication = "evvivia.network.authentication";
        public const string NetworkForbidden = "evvivia.network.forbidden";
        public const string NetworkNotFound = "evvivia.network.not_found";
        public const string NetworkInternalServerError = "evvivia.network.internal_server_error";
        public const string NetworkServiceUnavailable = "evvivia.network.service_unavailable";
        public const string NetworkTimeout = "evvivia.network.timeout";
        public const string NetworkMd5Checksum = "evvivia.network.md5_checksum";
        public const string NetworkCancel = "evvivia.network.cancel";
        public const string NetworkClientError = "evvivia.network.client_error";
        public const string NetworkServerError = "evvivia.network.server_error";
        // IO
        public const string IOUnknownReason = "evvivia.io.unknown_reason";
        public const string IOStorageFull = "evvivia.io.storage_full";
        public const string IOPermission = "evvivia.io.permission";

        /// <summary>
        /// These are the hundreds digits of HTTP status classes: 4xx is a client error and 5xx is a
        /// server error.
        /// </summary>
        const int ClientErrorCode = 4;
        const int ServerErrorCode = 5;

        protected DownloadErrorCode()
        {}

        /// <summary>
        /// Returns true if the error code defines a download error.
        /// </summary>
        public static bool Defines(string code)
        {
            return code != null && (code.StartsWith("evvivia.network.") || code.StartsWith("evvivia.io."));
        }

        /// <summary>
        /// Because the method is static, it hides the base method rather than overriding it, so the
        /// class named at the call site decides which one runs.
        /// </summary>
        internal static bool Contains(string code)
        {
            return DatabaseErrorCode.Contains(code) || Defines(code);
        }

        internal static string FromIOExceptionMessage(string ioErrorMessage)
        {
            // The match is a case-sensitive substring match on the message text, and any message
            // without these two phrases maps to IOUnknownReason.
            if (ioErrorMessage.Contains("not enough space") || ioErrorMessage.Contains("Disk full"))
                return IOStorageFull;
            return IOUnknownReason;
        }

        /// <summary>
        /// The return value says whether the request is worth retrying, and errorCode is always
        /// set. Specific statuses are checked first, then the hundreds class decides. For example,
        /// 429 gives 4, a client error that is not retryable, and 502 gives 5, a server error that
        /// is retryable.
        /// </summary>
        internal static bool ConvertErrorCode(int httpStatusCode, out string errorCode)
        {
            switch (httpStatusCode)
            {
                case 401:
                    errorCode = NetworkAuthentication;
                    return false;
                case 403:
                    errorCode = NetworkForbidden;
                    return false;
                case 404:
                    errorCode = NetworkNotFound;
                    return false;
                case 500:
                    errorCode = NetworkInternalServerError;
                    return false;
                case 503:
                    errorCode = NetworkServiceUnavailable;
                    return false;
                // Request timeout and gateway timeout share one code and are the only listed
                // statuses treated as retryable.
                case 408:
                case 504:
                    errorCode = NetworkTimeout;
                    return true;
                default:
                    switch (httpStatusCode / 100)
                    {
                        case ClientErrorCode:
                            errorCode = NetworkClientError;
                            return false;
                        case ServerErrorCode:
                            // server error is retryable
                            errorCode = NetworkServerError;
                            break;
                        // Anything outside 4xx and 5xx, such as 302 or 0, becomes a communication
                        // error and is retryable.
                        default:
                            // others from client are retryable
                            errorCode = NetworkCommunication;
                            break;
                    }

                    return true;
            }
        }
    }
}
