/*
 * Drives one tab button of the enhance page. A click that is not blocked marks the tab active and
 * invokes callback. SetStatus sets the flag and redraws through UpdateContent, which switches
 * sprite name, depth and anchor offsets between active and inactive values.
 */
using System;
using UnityEngine;

namespace Home.Card
{
	public class CardEnhanceTab : MonoBehaviour 
	{
		[SerializeField] CardEnhanceDisplay display;
		[SerializeField] UIEventListener button;
		[SerializeField] UISprite sprite;
		[SerializeField] UILabel label;
		public System.Action callback;

		readonly string TAB_ACTIVE = "btn_sub_tab_active_outer";
		readonly string TAB_INACTIVE = "btn_sub_tab_inactive_outer";
		readonly int DEPTH_ACTIVE = 6;
		readonly int DEPTH_INACTIVE = 4;
		readonly int TOP_MARGIN_ACTIVE = 0;
		readonly int TOP_MARGIN_INACTIVE = -2;
		readonly int BOTTOM_MARGIN_ACTIVE = 0;
		readonly int BOTTOM_MARGIN_INACTIVE = 2;
		readonly int LABEL_TOP_MARGIN_ACTIVE = 49;
		readonly int LABEL_TOP_MARGIN_INACTIVE = 43;
		readonly int LABEL_BOTTOM_MARGIN_ACTIVE = 21;
		readonly int LABEL_BOTTOM_MARGIN_INACTIVE = 15;

		public bool busy { get; set; }
		bool _status;

		private void Start()
		{
			button.onClick += _OnClick;
		}

		public void _OnClick(GameObject obj)
		{
			if (busy)
			{
				return;
			}
			// Clicks are ignored while this tab or the display is busy, or when the tab is already
			// active, so the toggle below can only turn it on. The visuals change only when
			// SetStatus or UpdateContent runs.
			if (_status || display.busy)
			{
				return;
			}
			_status = ! _status;
			if (callback != null)
			{
				callback();
			}
		}

		public void SetStatus(bool status)
		{
			this._status = status;
			UpdateContent();
		}

		public void UpdateContent()
		{
			if (_status)
			{
				sprite.depth = DEPTH_ACTIVE;
				sprite.spriteName = TAB_ACTIVE;
				sprite.topAnchor.absolute = TOP_MARGIN_ACTIVE;
				sprite.bottomAnchor.absolute = BOTTOM_MARGIN_ACTIVE;
				label.topAnchor.absolute = LABEL_TOP_MARGIN_ACTIVE;
				label.bottomAnchor.absolute = LABEL_BOTTOM_MARGIN_ACTIVE;
			}
			else
			{
				// Inactive values pull the sprite's top and bottom edges in by 2 px, shift the
				// label down by 6 px, and draw at depth 4 instead of 6.
				sprite.depth = DEPTH_INACTIVE;
				sprite.spriteName = TAB_INACTIVE;
				sprite.topAnchor.absolute = TOP_MARGIN_INACTIVE;
				sprite.bottomAnchor.absolute = BOTTOM_MARGIN_INACTIVE;
				label.topAnchor.absolute = LABEL_TOP_MARGIN_INACTIVE;
				label.bottomAnchor.absolute = LABEL_BOTTOM_MARGIN_INACTIVE;
			}
		}
	}
}
