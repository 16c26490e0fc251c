/*
 * Builds a row of tabs laid out left to right inside a container and forwards tab clicks as a tab
 * index. AddTab places each new tab at the running width and then grows that width.
 * SetupListPosition, called after the tabs are added, centres a row that fits the screen and
 * freezes scrolling, or aligns it left and allows scrolling when it doesn't fit. ClearTabList
 * resets all layout state so tabs can be rebuilt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Home.BattleSetting {
	/// <summary>
	/// ScrollListTab
	/// </summary>
	public class ScrollListTab : TalsaRa.MonoBehaviourExtend
	{
		//=============================================
		// インスペクタ設定
		//=============================================
		[SerializeField] private UIWidget container;
		[SerializeField] private ScrollListTabCell prefab;
		[SerializeField] private UIScrollView scrl;

		//=============================================
		// プロパティ
		//=============================================
		private List<ScrollListTabCell> tabs = new List<ScrollListTabCell>();
		/// <summary>
		/// Next index to give a tab; it equals the number of tabs added since the last clear.
		/// </summary>
		private int cellIndex = 0;
		public int Count { get { return tabs.Count; } }
		/// <summary>
		/// Sum of tab widths so far, which is also the left edge of the next tab.
		/// </summary>
		private int boxWidth = 0;
		public Action<int> OnTabClick { get; set; }
		private const int DEFAULT_TAB_WIDTH = 300;
		private const int MARGIN_H = 0;

		/// <summary>
		/// An index outside the list leaves every tab inactive.
		/// </summary>
		public void SetActiveTab(int index = 0)
		{
			for (int i = 0; i < tabs.Count; ++i)
			{
				tabs[i].SetActive(i == index);
			}
		}
		public void ResetPosition()
		{
			scrl.ResetPosition();
		}
		public void SetupListPosition()
		{
			scrl.enabled = true;
			// For example, three 300-wide tabs give 900; on a screen 1136 wide they are centred
			// and scrolling is disabled.
			if (boxWidth <= Mathf.FloorToInt(TalsaRa.ScreenManager.ScreenSize.x))
			{
				scrl.contentPivot = UIWidget.Pivot.Center;
				// The position is reset while the view is still enabled, before scrolling is
				// turned off.
				ResetPosition();
				scrl.enabled = false;
			}
			else
			{
				scrl.contentPivot = UIWidget.Pivot.Left;
				ResetPosition();
			}
		}
		public void SetActionEnabled(bool enable)
		{
			for (var i = 0; i < tabs.Count; i++)
			{
				tabs[i].SetActionLock(!enable);
			}
		}

		public void AddTab(string label, int width = DEFAULT_TAB_WIDTH) {
			ScrollListTabCell tabObj = ScrollListTabCell.Create(prefab, label, width);
			tabObj.Index = cellIndex;
			tabObj.OnTabClick = _OnTabClick;
			tabObj.MoveParentWithLocalTransform (container.gameObject);
			tabObj.SetLayer(container.gameObject.layer);
			// Tabs of width 300 added in turn are anchored at 0, 300 and 600.
			tabObj.SetHorizonalAnchor(container.transform, boxWidth);
		
			this.tabs.Add(tabObj);
			boxWidth += tabObj.width;
			container.width += tabObj.width;
			cellIndex++;
		}

		// クリア
		public void ClearTabList() {
			// Tabs are locked first so no click can be handled while they are being destroyed.
			SetActionEnabled(false);
			if (tabs.Count > 0) {
				foreach(var tab in tabs)
				{
					Destroy(tab.gameObject);
				}
			}
			tabs.Clear();
			cellIndex = 0;
			container.width = 0;
			boxWidth = 0;
		}

		private void _OnTabClick(int tabIdx) {
			if (OnTabClick != null) {
				OnTabClick(tabIdx);
			}
		}

		public void SetSimpleNotiActive( int index )
		{
			// Indexes past the last tab are ignored.
			if ( index >= tabs.Count )
			{
				return;
			}

			tabs[index].SetNotiActive(true);
		}
	}
}
