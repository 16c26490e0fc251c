using UnityEngine;

namespace TalsaRa
{
	public static class DebugColorExtension
	{
		/// <summary>
		/// The color as RRGGBBAA hex, with a leading "#" when withSharp is set: for a rich-text
		/// color tag in the log.
		/// </summary>
		public static string ColorCode(Color color, bool withSharp)
		{
			string code = string.Format("{0:X2}{1:X2}{2:X2}{3:X2}",
				ToByte(color.r), ToByte(color.g), ToByte(color.b), ToByte(color.a));
			return withSharp ? "#" + code : code;
		}

		private static int ToByte(float value)
		{
			return (int)System.Math.Round(System.Math.Clamp(value, 0f, 1f) * 255f);
		}
	}
}
