using System;

namespace TalsaRa
{
	/// <summary>
	/// Unix times in milliseconds to and from dates, in UTC or Japan time (UTC+9).
	/// </summary>
	public static class TimeUtility
	{
		private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		private static readonly TimeSpan JST_OFFSET = TimeSpan.FromHours(9);

		/// <summary>
		/// The device clock as Unix time in milliseconds.
		/// </summary>
		public static ulong GetLocalUnix()
		{
			return (ulong)(DateTime.UtcNow - UNIX_EPOCH).TotalMilliseconds;
		}

		public static DateTime ConvertUnixToUTC(ulong unixTime)
		{
			return UNIX_EPOCH.AddMilliseconds(unixTime);
		}

		public static DateTime ConvertUnixToJST(ulong unixTime)
		{
			return DateTime.SpecifyKind(ConvertUnixToUTC(unixTime) + JST_OFFSET, DateTimeKind.Unspecified);
		}

		/// <summary>
		/// Reads date as a time in Japan and gives its Unix time in milliseconds.
		/// </summary>
		public static ulong ConvertJSTToUnix(DateTime date)
		{
			var utc = DateTime.SpecifyKind(date, DateTimeKind.Utc) - JST_OFFSET;
			return (ulong)(utc - UNIX_EPOCH).TotalMilliseconds;
		}

		public const string DEFAULT_DATE_FORMAT = "yyyy/MM/dd HH:mm";

		public static string ChangeDateTimeToString(DateTime date)
		{
			return ChangeDateTimeToString(DEFAULT_DATE_FORMAT, date);
		}

		public static string ChangeDateTimeToString(string format, DateTime date)
		{
			return date.ToString(format);
		}
	}
}
