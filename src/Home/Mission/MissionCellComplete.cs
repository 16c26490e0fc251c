/*
 * Fills the reward side of a mission cell and forwards its button tap through the public callback.
 * Init creates the reward thumbnail and wires the button on the first UpdateCellView only, and
 * ChangeButtonView relies on that having run. The status decides the view: cleared shows only the
 * button, normal shows the rewards, and any other status shows the rewards together with the clear
 * group.
 */
using System;
using TalsaRa;
using TalsaRa.InvokeExtension;
using GameEnum;
using Network;
using UnityEngine;

namespace Home.Mission {
	public class MissionCellComplete : MonoBehaviourExtend {
		[SerializeField] TextureAssetLoader bgTexture;
		[SerializeField] TextureAssetLoader dalnomexTexture;

		[SerializeField] DalnomexButtonBase button;
		[SerializeField] GameObject thumbnailBase;

		[SerializeField] UISprite _baseSprite;
		[SerializeField] UILabel _termLabel;
		[SerializeField] GameObject _termObject;
		[SerializeField] GameObject _clearGroup;

		bool _isInit;
		DalnomexThumbnailController thumbnail;
		public Action callback;

		public MissionCellComplete() : base() {
		}

		public Transform thumbTransform {
			get { return button.transform; }
		}

		public void SetActive(bool active) {
			gameObject.SetActive(active);
			_baseSprite.enabled = active;
			_baseSprite.type = !active ? UIBasicSprite.Type.Simple : UIBasicSprite.Type.Sliced;
			_baseSprite.height = !active ? 0 : 164;
		}

		void Init() {
			// The guard stops repeated UpdateCellView calls from creating extra thumbnails or
			// reassigning the click handler.
			if (_isInit) {
				return;
			}

			_isInit = true;
			thumbnail = DalnomexThumbnailController.Create(thumbnailBase, 120);
			thumbnail.SetDepthWithRoot(15);
			thumbnail.ActiveDetailWindow(true);
			button.onClick = OnClickButton;
		}

		public void UpdateCellView(MissionListDetailInfo missionInfo, bool forceCleared = false) {
			Init();
			bgTexture.LoadAsset(missionInfo.mission.resource.background, null);
			dalnomexTexture.LoadAsset(missionInfo.mission.resource.symbol, null);
			// forceCleared overrides the status in the info and shows the button, whatever status
			// the info carries.
			var missionStatus = forceCleared ? MissionStatus.cleared : missionInfo.status;
			if (missionStatus == MissionStatus.cleared) {
				thumbnail.gameObject.SetActive(false);
				button.gameObject.SetActive(true);
				_clearGroup.SetActive(false);
			} else if (missionStatus == MissionStatus.normal) {
				button.gameObject.SetActive(false);
				_clearGroup.SetActive(false);
				thumbnail.gameObject.SetActive(true);
				thumbnail.UpdateReward(missionInfo.mission.rewards);
				thumbnail.UpdateRewardExpand(missionInfo.mission.rewards);
			} else {
				thumbnail.gameObject.SetActive(true);
				thumbnail.UpdateReward(missionInfo.mission.rewards);
				thumbnail.UpdateRewardExpand(missionInfo.mission.rewards);
				button.gameObject.SetActive(false);
				_clearGroup.SetActive(true);
			}
		}

		public void SetTerm(string term) {
			// A null or empty term hides the whole term row.
			if (string.IsNullOrEmpty(term)) {
				_termObject.SetActive(false);
			} else {
				_termObject.SetActive(true);
				_termLabel.text = Localize.Get("mission.event.term.end", term);
			}
		}

		public void OnClickButton() {
			callback.InvokeSafe();
		}

		/// <summary>
		/// Swaps the button for the reward thumbnail and leaves the clear group unchanged.
		/// </summary>
		public void ChangeButtonView() {
			thumbnail.gameObject.SetActive(true);
			button.gameObject.SetActive(false);
		}
	}
}
