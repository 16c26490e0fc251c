using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalleTec
{
	/// <summary>
	/// Small helpers of the SDK: debug logging while IsDebug, reading values out of decoded JSON
	/// and the status code of a web answer.
	/// </summary>
	public static class Utilities
	{
		public static bool IsDebug { get; set; }

		public static void DebugLog(string message)
		{
			if (IsDebug)
			{
				Debug.Log("[GalleTec] " + message);
			}
		}

		/// <summary>
		/// A JSON number (or numeric text) as int; anything else gives the default.
		/// </summary>
		public static int LoadInt(object value, int defaultValue)
		{
			if (value == null)
			{
				return defaultValue;
			}
			if (value is IConvertible && !(value is string))
			{
				try
				{
					return Convert.ToInt32(value);
				}
				catch (Exception)
				{
					return defaultValue;
				}
			}
			int result;
			return int.TryParse(value.ToString(), out result) ? result : defaultValue;
		}

		public static string LoadString(object value, string defaultValue)
		{
			return value == null ? defaultValue : value.ToString();
		}

		/// <summary>
		/// The HTTP status of the answer, read from its status line ("HTTP/1.1 200 OK" gives 200);
		/// 0 when there is none.
		/// </summary>
		public static int GetResponseCode(WWW w)
		{
			Dictionary<string, string> headers = w.responseHeaders;
			string status;
			if (headers == null || !headers.TryGetValue("STATUS", out status) || string.IsNullOrEmpty(status))
			{
				return 0;
			}
			string[] parts = status.Split(' ');
			int code;
			return parts.Length >= 2 && int.TryParse(parts[1], out code) ? code : 0;
		}
	}
}
