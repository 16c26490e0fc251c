/*
 * Fills an event period label: finished events get localized finished text at size 18, running
 * ones show start ~ end dates in JST at size 20.
 */
using UnityEngine;

namespace Home
{
	public class EventTerm : MonoBehaviour {
		private static readonly string DATE_FORMAT_KEY = "event.date_format";
		private static readonly string EVENT_FINISHED_KEY = "event.finished";
		private static readonly string TERM_STRING = " ~ ";

		[SerializeField]
		private UILabel _termLabel = null;

		[SerializeField]
		private DalnomexLabelColor _termLabelColor = null;

		public void SetTerm(Network.EventTermInfo term, ulong limit) {
			// The finished check comes first, so a finished event never shows dates.
			if (term.IsFinished) {
				_termLabel.text = Localization.Get(EVENT_FINISHED_KEY);
				_termLabel.fontSize = 18;
				_termLabelColor.UpdateColorType(DalnomexLabelColor.ColorType.NORMAL_WHITE1, true);
			} else {
				// Both ends use the same localized format key and are joined by " ~ ".
				var start = __StringFromJST(DATE_FORMAT_KEY, term.start);
				var end = __StringFromJST(DATE_FORMAT_KEY, term.end);
				_termLabel.text = start + TERM_STRING + end;
				_termLabel.fontSize = 20;
				_termLabelColor.UpdateColorType(DalnomexLabelColor.ColorType.NORMAL_WHITE1_NUM, true);
			}
		}

		/// <summary>
		/// Looks up the localized format string, then formats the unix time after converting it to
		/// JST.
		/// </summary>
		private string __StringFromJST(string format, ulong datetime) {
			return TalsaRa.TimeUtility.ChangeDateTimeToString(Localization.Get(format),
				TalsaRa.TimeUtility.ConvertUnixToJST(datetime));
		}
	}
}
