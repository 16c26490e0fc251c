/*
 * Parses a yyyy-mm-dd string into a date, then answers whether today matches it and how many whole
 * years have passed since it, using the shared current time.
 */
namespace Network
{
	using System;

	using TalsaRa;
	using GameEnum;

	public class DayInfo
	{
		/// <summary>
		/// 日付
		/// </summary>
		private DateTime _dateTime = new DateTime();

		public DayInfo(string day)
		{
			// Null or empty input leaves the default date, so Month and Day both read 1.
			if (string.IsNullOrEmpty(day))
			{
				return;
			}

			string[] splitted = day.Split('-');

			if (splitted.Length != 3)
			{
				UnityEngine.Debug.LogError("Invalid DayString (yyyy-mm-dd)");
				return;
			}

			// int.Parse throws on non-numeric parts, and the DateTime constructor throws on an
			// out-of-range month or day.
			this._dateTime = new DateTime(int.Parse(splitted[0]), int.Parse(splitted[1]), int.Parse(splitted[2]));
		}

		public bool IsCurrentDay
		{
			get
			{
				UInt64 now = DalnomexDataManager.GetTimeInfo().Now;
				DateTime convert = TimeUtility.ConvertUnixToJST(now);

				// The year is ignored, so the date matches every year on the same month and day.
				if (convert.Month == this.Month && convert.Day == this.Day)
				{
					return true;
				}

				return false;
			}
		}

		public int Year { get { return this._dateTime.Year; } }
		public int Month { get { return this._dateTime.Month; } }
		public int Day { get { return this._dateTime.Day; } }
		public int Age
		{
			get
			{
				UInt64 now = DalnomexDataManager.GetTimeInfo().Now;
				DateTime convert = TimeUtility.ConvertUnixToJST(now);

				int age = convert.Year - this.Year;

				// これだけ分かりずらいので補足

				// DateTime は比較演算子を実装しているため、そのまま比較できる
				// _dateTime（誕生日）が convert の age 年前の日付より後なら、今年の誕生日をまだ迎えていない
				// その場合は age から 1 を引く
				age -= this._dateTime > convert.AddYears(-age) ? 1 : 0;

				return age;
			}
		}
	}
}
