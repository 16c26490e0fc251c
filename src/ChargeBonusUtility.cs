/*
 * Fills a bonus message's remaining-time placeholders with a localized countdown, taking the
 * deadline from the user's creation time plus a play-time length or from a term end.
 */
using System;
using Network;
using System.Collections.Generic;

public static class ChargeBonusUtility
{

	public static readonly List<string> REPLACE_TEXTS = new List<string>{
		"{remain_time}",
		"{0}"
	};

	public static string GetChargeBonusText(Network.ChargeBonusInfo info,string message )
	{
		// A null info or message returns the message unchanged.
		if (info == null || message == null) {
			return message;
		}

		ulong endTime = 0;
		if (info.condition != null) {
			// A positive playTime takes precedence over term.
			if (info.condition.playTime > 0) {
				endTime = DalnomexDataManager.GetUser ().createTime + info.condition.playTimeLong;
			} else if (info.condition.term != null) {
				endTime = info.condition.term.end;
			}
		}


		// An endTime of 0 means no deadline was found, so the placeholders stay as written.
		if (endTime > 0) 
		{
			ulong now = DalnomexDataManager.GetTimeInfo ().Now;
			DateTime endDt = TalsaRa.TimeUtility.ConvertUnixToUTC (endTime);
			DateTime nowDt = TalsaRa.TimeUtility.ConvertUnixToUTC (now);

			TimeSpan span = endDt - nowDt;

			string remainText;
			// For example, 4 days gives "4" with the day text, while 2 days 5 hours gives 53 with
			// the duration text.
			if (span.Days > 3) {
				remainText = (span.Days)+Localize.Get("system.time.day");
			} else if (span.Days > 0 || span.Hours > 0) {
				int h = span.Hours + (span.Days * 24);
				remainText = (h)+ Localize.Get ("system.time.duration");
			} else {
				remainText = (span.Minutes)+Localize.Get("system.time.minute");
			}
				
			// Both placeholder forms get the same text.
			for (int i = 0; i < REPLACE_TEXTS.Count; i++) {
				message = message.Replace (REPLACE_TEXTS[i], remainText);
			}

		}
		return message;

	}
}
