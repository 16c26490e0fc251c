using TalsaRa;

namespace Network
{
	/// <summary>
	/// Texts about items.
	/// </summary>
	public static class ItemHelper
	{
		/// <summary>
		/// The suffix of a one-day-only item's description: the day (JST) on which it was got and
		/// on which alone it can be used.
		/// </summary>
		public static string CreateOneDayOnlyText(ulong time)
		{
			var date = TimeUtility.ChangeDateTimeToString(Localize.Get("ban.date.format"), TimeUtility.ConvertUnixToJST(time));
			return "\n" + Localize.Get("item.one_day_only.description", date);
		}
	}
}
