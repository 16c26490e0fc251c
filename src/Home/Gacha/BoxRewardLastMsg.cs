/*
 * Shows a fixed-height notice naming the last round of a box gacha, and anchors it at a given
 * vertical offset inside a container.
 */
using TalsaRa;
using UnityEngine;

namespace Home.Gacha
{
	public class BoxRewardLastMsg : MonoBehaviourExtend
	{
		private const int LASTROUND_BOX_HEIGHT = 28;
		public int BoxHeight { get { return LASTROUND_BOX_HEIGHT; } }

		[SerializeField] private UISprite _base;
		[SerializeField] private UILabel _lastRoundMsg;

		public void SetMessage(int roundNo)
		{
			_lastRoundMsg.text = Localize.Get("gacha_box.reward_list_popup.last_round", roundNo);
		}

		/// <summary>
		/// The top edge sits pos pixels below the top of trans, and the bottom edge sits a further
		/// 28 pixels down.
		/// </summary>
		public void SetVerticalAnchor(Transform trans, int pos)
		{
			var top = (float)pos * -1;
			_base.topAnchor.Set(trans, 1, top);
			_base.bottomAnchor.Set(trans, 1, top - BoxHeight);
		}
	}
}
