using System;

namespace TalsaRa.StringExtension
{
	/// <summary>
	/// Prefix and suffix tests that compare characters as they are (ordinal), without the
	/// culture rules of string.StartsWith(string).
	/// </summary>
	public static class StringExtensions
	{
		public static bool FastStartsWith(this string str, string value)
		{
			return str.StartsWith(value, StringComparison.Ordinal);
		}

		public static bool FastEndsWith(this string str, string value)
		{
			return str.EndsWith(value, StringComparison.Ordinal);
		}
	}
}
