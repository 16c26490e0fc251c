using System.Collections.Generic;

namespace TalsaRa
{
	public static class Utility
	{
		/// <summary>
		/// Puts the list in a random order in place (Fisher-Yates).
		/// </summary>
		public static void Shuffle<T>(IList<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = UnityEngine.Random.Range(0, i + 1);
				T tmp = list[i];
				list[i] = list[j];
				list[j] = tmp;
			}
		}

		/// <summary>
		/// The number with a comma every three digits: 1234567 gives "1,234,567".
		/// </summary>
		public static string ConvertCommaNumberString(long value)
		{
			return value.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
