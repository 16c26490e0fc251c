/*
 * Implements one tab button: it shows a label, an optional notification badge, and active or
 * inactive artwork. Clicks report the tab's Index through OnTabClick, but only while the tab is
 * neither the active tab nor locked. ScrollListTab creates these cells, anchors them side by side
 * and switches their active state.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Home.BattleSetting
{
	/// <summary>
	/// ScrollListTabCell
	/// </summary>
	public class ScrollListTabCell : DalnomexButtonBase
	{
		//====================================================
		// inspector
		//====================================================
		[SerializeField] UISprite tabBase;
		[SerializeField] UILabel tabLabel;
		[SerializeField] UISprite notiBase;
		[SerializeField] UILabel notiLabel;

		//====================================================
		// プロパティ
		//====================================================
		public int width { get { return tabBase.width; } }
		/// <summary>
		/// Set by ScrollListTab to the tab's position in its row; it is the value passed to
		/// OnTabClick.
		/// </summary>
		public int Index { get; set; }
		public bool disabled { get; protected set; }
		public bool locked { get; protected set; }
		/// <summary>
		/// Clicks are ignored on the active tab (disabled) and on tabs locked by the owning list.
		/// </summary>
		protected virtual bool IsActionEnabled { get { return !disabled && !locked; } }
		public Action<int> OnTabClick { get; set; }

		// 色の上書き 処理に対して、有効化無効化が特殊なのでＯＮ、ＯＦＦの色変更は行わない。
		protected override bool isPressChangeColor { get{ return false; } } 
		
		//--------------------------------------
		// const
		//--------------------------------------
		private const int DEPTH_ACTIVE = 4;
		/// <summary>
		/// Active tabs draw at depth 4, above inactive ones at 2, so the active tab overlaps its
		/// neighbours.
		/// </summary>
		private const int DEPTH_INACTIVE = 2;

		//--------------------------------------
		// MonoBehaviour ライフサイクル
		//--------------------------------------
		void Start()
		{
			this.onClick = _OnClick;
		}
		//--------------------------------------
		// 生成
		//--------------------------------------
		/// <summary>
		/// TabCell の生成
		/// </summary>
		/// <param name="prefab">複製元のプレハブ</param>
		/// <param name="label">タブのラベル</param>
		/// <param name="width">タブの幅</param>
		/// <param name="noti">通知数 (0 以下で非表示)</param>
		public static ScrollListTabCell Create(ScrollListTabCell prefab, string label, int width = 300, int noti = 0)
		{
			// The label and width are set right after instantiation, so width is correct before
			// the owner anchors the cell.
			ScrollListTabCell cell = Instantiate(prefab);
			cell.SetLabel(label, width, noti);
			return cell;
		}

		//--------------------------------------
		// UI イベント Handle関数
		//--------------------------------------
		private void _OnClick()
		{
			// A click on the active or locked tab is dropped here.
			if (!IsActionEnabled) { return; }

			if (OnTabClick != null) OnTabClick(Index);
		}

		//--------------------------------------
		// Public
		//--------------------------------------
		/// <summary>
		/// ラベルテキスト変更処理
		/// </summary>
		public void SetLabel(string label, int width = 300, int noti = 0)
		{
			// This width is what the width property returns and what SetHorizonalAnchor uses for
			// the right edge.
			tabBase.width = width;
			// A count of 0 or less hides the badge; for example, 3 shows "3".
			if (noti > 0)
			{
				notiBase.gameObject.SetActive(true);
				notiLabel.text = noti.ToString();
				notiLabel.MakePixelPerfect();
			}
			else
			{
				notiBase.gameObject.SetActive(false);
			}

			this.tabLabel.text = label;
			tabLabel.MakePixelPerfect();
		}

		public void SetActionLock(bool isLock)
		{
			locked = isLock;
		}

		/// <summary>
		/// タップ状態変更処理
		/// AがアクティブでBがインアクティブの時しか呼べないしインアクティブ同士の入替しか呼ばない
		/// </summary>
		public void SetActive(bool isActive)
		{
			if (isActive)
			{
				tabBase.spriteName = "btn_sub_tab_active_outer";
				tabBase.depth = DEPTH_ACTIVE;
			}
			else
			{
				tabBase.spriteName = "btn_sub_tab_inactive_outer";
				tabBase.depth = DEPTH_INACTIVE;
			}
			// The active tab is marked disabled, so selecting it again does nothing.
			disabled = isActive;
		}

		/// <summary>
		/// アンカーの再設定（座標指定)
		/// </summary>
		public void SetHorizonalAnchor(Transform trans, int pos)
		{
			// Both edges are offsets from trans: pos 300 with width 300 spans 300 to 600.
			tabBase.leftAnchor.Set(trans, 0f, pos);
			tabBase.rightAnchor.Set(trans, 0f, pos + tabBase.width);
		}

		/// <summary>
		/// ラベルテキスト変更処理 通知ポップアップ（エグラ!）ver
		/// </summary>
		public void SetNotiActive(bool isActive)
		{
			// Unlike SetLabel, the badge shows "!" rather than a count.
			if (isActive)
			{
				notiBase.gameObject.SetActive(true);
				notiLabel.text = "!";
				notiLabel.MakePixelPerfect();
			}
			else
			{
				notiBase.gameObject.SetActive(false);
			}
		}
	}
}
