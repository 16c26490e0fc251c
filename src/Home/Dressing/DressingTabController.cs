/*
 * Works as a tab button on the dressing screen, and each tab owns one scroll view. Clicking an
 * inactive tab activates it and raises onTabChange. The status selects the tab sprite and either
 * fades and slides the panel in or out, or sets its alpha directly. UI colliders stay on while a
 * tween runs. Start records the panel's x position, and each tween restores it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using GameEnum;
using static DalnomexCommonAnimation;

namespace Home.Dressing
{
	public class DressingTabController : DalnomexButtonBase
	{
		[SerializeField]
		private DressingDisplay _display = null;
		
		[SerializeField]
		private UISprite _sprite = null;

		[SerializeField]
		private DressScrollViewController _scrollView = null;

		[SerializeField]
		private TabType _type = TabType.DRESS;

		public Action<DressingTabController> onTabChange;

		/// <summary>
		/// Keyed by active status. Each entry holds the sprite name, depth and top anchor offset.
		/// </summary>
		private readonly Dictionary<bool, SpriteParameter> tabParams = new Dictionary<bool, SpriteParameter>()
		{
			{true , new SpriteParameter("btn_sub_tab_active_outer", 11, 0)},
			{false, new SpriteParameter("btn_sub_tab_inactive_outer", 8, -4)},
		}; 

		private bool _status = false;

		private Sequence _tweenSeq = null;

		private float _panelX = 0.0f;

		protected override bool isPressChangeColor {
			get {
				return false;
			}
		}

		/// <summary>
		/// Clicking a tab that is already active does nothing.
		/// </summary>
		protected override void OnClickPreTask()
		{
			if (!_status) {
				SetStatus (true);
				if (onTabChange != null) {
					onTabChange (this);
				}
			}
		}

		void Start()
		{
			// This x value is the resting position that both tweens return the panel to.
			_panelX = _scrollView.panel.transform.localPosition.x;
		}


		/// <summary>
		/// Applies a status without any tween.
		/// </summary>
		public void Setup(bool status)
		{
			_tweenSeq = null;

			_status = status;
			UpdateContent(false);
		}

		public void SetStatus(bool status)
		{
			_status = status;
			UpdateContent(true);
		}
		
		public void UpdateContent(bool tween)
		{
			SpriteParameter param = tabParams[_status];
			param.SetSpriteParam(_sprite);

			_SetScrollViewActive(tween);
		}

		/// <summary>
		/// UI colliders are turned on for the length of either tween and off when it completes.
		/// </summary>
		private void _SetScrollViewActive(bool tween)
		{
			if (_status) {
				if (tween) {
					// Moves the panel back to the recorded x before the slide-in starts.
					_scrollView.panel.transform.localPosition = new Vector3(
						_panelX,
						_scrollView.panel.transform.localPosition.y,
						_scrollView.panel.transform.localPosition.z);

					if (!_scrollView.isActiveAndEnabled) {
						_scrollView.SetActive (_status, false);
					}

					_display.SetUIColliderActive(true);

					_tweenSeq = CommonTransition.FadeSlideIn(_scrollView.panel, false);
					_tweenSeq.OnStepComplete(() =>
					{
						_display.SetUIColliderActive(false);
                        _tweenSeq = null;
					});
					_tweenSeq.Play();
				} else {
					_scrollView.panel.alpha = 1.0f;
				}
				
				// The active tab's click plays no sound, and an inactive tab's click plays the
				// switch sound.
				playSEType = ButtonSEType.NONE;		
			} else {
				if (tween) {
					_display.SetUIColliderActive(true);

					_tweenSeq = CommonTransition.FadeSlideOut(_scrollView.panel);
					_tweenSeq.OnStepComplete(() =>
					{
						_display.SetUIColliderActive(false);

						// After the slide-out, the x position is restored so the next slide-in
						// starts from the recorded value.
						Vector3 pos = _scrollView.panel.transform.localPosition;
						pos.x = _panelX;
						_scrollView.panel.transform.localPosition = pos;
                        _tweenSeq = null;
					});
					_tweenSeq.Play();
				} else {
					_scrollView.panel.alpha = 0.0f;
				}
				playSEType = ButtonSEType.SWITCH;		
			}
		}

		public TabType GetTabType()
		{
			return _type;
		}

		public DressScrollViewController GetScrollView()
		{
			return _scrollView;
		}

		private class SpriteParameter
		{
			public string spriteName;
			public int depth;
			public int topMargin;

			public SpriteParameter(string spriteName, int depth, int topMargin)
			{
				this.spriteName = spriteName;
				this.depth = depth;
				this.topMargin = topMargin;
			}

			/// <summary>
			/// topMargin sets the absolute offset of the sprite's top anchor.
			/// </summary>
			public void SetSpriteParam(UISprite sprite)
			{
				sprite.spriteName = spriteName;
				sprite.depth = depth;
				sprite.topAnchor.absolute = topMargin;
			}
		}
	}
}
