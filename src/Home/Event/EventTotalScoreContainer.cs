/*
 * Shows an event's total score with a "pt" suffix; the parent display is found on first use and
 * cached.
 */
using UnityEngine;

namespace Home.Event 
{
	public class EventTotalScoreContainer : MonoBehaviour
	{
		[SerializeField]
		private UILabel _totalScore = null;

		[SerializeField]
		private AchievementRewardWindow _eventRewardPopup = null;

		private Network.EventDataInfo _info;
		private HomeDisplayBase _parent; 

		private HomeDisplayBase Parent {
			get {
				return _parent ?? (_parent = GetComponentInParent<HomeDisplayBase>());
			}
		}

		void Start()
		{
		}

		/// <summary>
		/// A null info stores null and leaves the label's previous text.
		/// </summary>
		public void SetData(Network.EventDataInfo info) {
			_info = info;

			if (_info != null) {
				_totalScore.text = TalsaRa.Utility.ConvertCommaNumberString(_info.score) + "pt";
			}
		}
	}
}
