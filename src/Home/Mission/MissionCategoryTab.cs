/*
 * Drives one category tab. A tap asks the shared MissionDisplay to switch to this tab's category,
 * and SetStatus restyles the tab as selected or not. The selected tab is drawn at a higher depth
 * with its own sprite, and its notice badge sits one unit lower. The badge shows a count, "!" for
 * new items, or nothing.
 */
using GameEnum;
using UnityEngine;

namespace Home.Mission {
	public class MissionCategoryTab : MonoBehaviour {
		const int DEPTH_ACTIVE = 15;
		const int DEPTH_INACTIVE = 13;

		readonly Vector3 NOTI_ACTIVE_POS = new Vector3(56f, -23f, 0f);
		readonly Vector3 NOTI_INACTIVE_POS = new Vector3(56f, -22f, 0f);
		readonly string TAB_ACTIVE = "btn_sub_tab_active_outer";
		readonly string TAB_INACTIVE = "btn_sub_tab_inactive_outer";

		[SerializeField] MissionDisplay display;
		[SerializeField] UIEventListener button;
		[SerializeField] UISprite sprite;
		[SerializeField] UISprite notiBase;
		[SerializeField] UILabel notiText;
		[SerializeField] GameEnum.MissionCategory _category;

		bool _status;

		public MissionCategory category {
			get { return _category; }
		}

		void Start() {
			button.onClick += _OnClick;
		}

		public void _OnClick(GameObject obj) {
			// Taps on the tab that is already selected, or taps made while the display reports
			// busy, are ignored.
			if (_status || display.busy) {
				return;
			}

			display.OnTapCategory(category);
		}

		public void SetStatus(bool status) {
			_status = status;
			UpdateContent();
		}

		public void UpdateContent() {
			if (_status) {
				sprite.depth = DEPTH_ACTIVE;
				sprite.spriteName = TAB_ACTIVE;
				notiBase.transform.localPosition = NOTI_ACTIVE_POS;
			} else {
				sprite.depth = DEPTH_INACTIVE;
				sprite.spriteName = TAB_INACTIVE;
				notiBase.transform.localPosition = NOTI_INACTIVE_POS;
			}
		}

		public void SetNoti(int num) {
			// A zero or negative count hides both the badge and its text.
			if (num <= 0) {
				notiText.enabled = notiBase.enabled = false;
				return;
			}

			notiText.text = string.Empty + num;
			notiText.enabled = notiBase.enabled = true;
		}

		public void SetNewNoti() {
			notiText.text = "!";
			notiText.enabled = notiBase.enabled = true;
		}
	}
}
