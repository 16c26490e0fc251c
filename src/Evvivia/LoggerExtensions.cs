using UnityEngine;

namespace Evvivia
{
    /// <summary>
    /// Tagged formatted logging on the engine's logger, as the framework writes its logs.
    /// </summary>
    internal static class LoggerExtensions
    {
        public static void LogFormat(this ILogger logger, string tag, string format, params object[] args)
        {
            logger.Log(tag, string.Format(format, args));
        }

        public static void LogWarningFormat(this ILogger logger, string tag, string format, params object[] args)
        {
            logger.LogWarning(tag, string.Format(format, args));
        }
    }
}
