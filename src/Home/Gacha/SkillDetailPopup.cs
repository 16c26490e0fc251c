/*
 * Shows a skill info box for a pressed SkillInfoButton. The button is moved into the popup
 * container while shown, and the box can be placed relative to the button. While showing, Update
 * closes the popup as soon as InputManager.isDown reads false. Closing returns the button to its
 * stored parent, calls OnCloseWindow and deactivates the popup.
 */
using System;
using UnityEngine;
using TalsaRa;
using static DalnomexCommonAnimation;
using Dalnomex;
using DG.Tweening;
using Network;

namespace Home.Gacha
{
	public class SkillDetailPopup : MonoBehaviourExtend
	{
		private const float POPUP_MARGIN_TOP = 60f;
		private const float POPUP_MARGIN_BOTTOM = 120f;


		[SerializeField] private BoxCollider _baseScreen;
		[SerializeField] private SkillInfoBox _infoBox;
		[SerializeField] private UIWidget _container;

		private UIPanel _panel;
		private SkillInfoButton _selectButton;
		private bool _isShowing;

		public bool EnableTrackIcon { get; set; }
		public Action OnCloseWindow { get; set; }

		private void Start()
		{
			this._panel = WeakAddComponent<UIPanel>(this.gameObject);
			EnableTrackIcon = false;
			_baseScreen.enabled = false;
			_isShowing = false;
		}

		private void Update()
		{
			if (this._isShowing && !InputManager.isDown)
			{
				ClosePopup();
			}
		}

        public void OpenSkillPopup(SkillInfoButton buttonInfo)
        {
			// The box stays transparent while its text and position change, and is shown at the
			// end.
			this._infoBox.Alpha = 0f;
			this._infoBox.SetSkillInfo(buttonInfo.skillInfo.skillId, buttonInfo.level, buttonInfo.charge);
			this.gameObject.SetActive(true);
			this._selectButton = buttonInfo;
			this._selectButton.ChangeParent(_container.gameObject);

			if (this.EnableTrackIcon) {
				// The button's world position is converted into the panel's local space. Below the
				// centre (y < 0) the box goes 60 higher. Otherwise it drops by 120 plus its
				// height, so y 200 with height 80 gives 0.
				Vector3 position = GetLocalPosistion(buttonInfo.transform.position);

				if (position.y < 0f) {
				    position.y += POPUP_MARGIN_TOP;
				} else {
				    position.y -= (POPUP_MARGIN_BOTTOM + this._infoBox.Height);
				}

				this._infoBox.SetLocalPositionY(position.y);
			}

			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.POPUP);
			this._infoBox.Alpha = 1f;
			this._baseScreen.enabled = true;
			_isShowing = true;
        }

		public void ClosePopup()
		{
			// The button goes back to its parent before OnCloseWindow runs.
			if (this._selectButton != null)
			{
				this._selectButton.RestoreParent();
				this._selectButton = null;
			}

			if (OnCloseWindow != null)
				OnCloseWindow.Invoke ();

			_isShowing = false;
			_baseScreen.enabled = false;
			this.gameObject.SetActive(false);
		}


		public void SetSkillBoxLocalPosition(Vector3 iconPos)
		{
			this._infoBox.SetLocalPosition(iconPos);
		}


		public Vector3 GetLocalPosistion(Vector3 pos)
		{
			return this._panel.transform.InverseTransformPoint(pos);
		}
	}
}
