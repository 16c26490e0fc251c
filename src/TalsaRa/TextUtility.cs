using UnityEngine;

namespace TalsaRa
{
	public static class TextUtility
	{
		/// <summary>
		/// Wraps text in a rich-text color tag for the log, e.g. &lt;color=#00FF00FF&gt;text&lt;/color&gt;.
		/// </summary>
		public static string GetUnityColorString(Color color, string text)
		{
			return string.Format("<color=#{0:X2}{1:X2}{2:X2}{3:X2}>{4}</color>",
				ToByte(color.r), ToByte(color.g), ToByte(color.b), ToByte(color.a), text);
		}

		private static int ToByte(float value)
		{
			return (int)System.Math.Round(System.Math.Clamp(value, 0f, 1f) * 255f);
		}
	}
}
