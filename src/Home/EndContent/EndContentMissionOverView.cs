/*
 * Fills the summary form of a mission cell: gauge and count, title, reward thumbnail, receive and
 * mission buttons, and a lock screen when the stage is locked or conditions fail. Enable derives a
 * status from user progress and sets the buttons by it, after which the lock step can switch both
 * buttons off. Clicks are forwarded through the two public actions the owning cell assigns.
 */
using System;
using Network;
using TalsaRa;
using UnityEngine;
using TalsaRa.InvokeExtension;

namespace Home.EndContent
{
	public class EndContentMissionOverView : MonoBehaviour, IEndContentMissionCellView
	{
		private const int GAUGE_MAX_WIDTH = 414;

		[SerializeField] private GameObject _container;
		[SerializeField] private UIProgressBar _gauge;
		[SerializeField] private UILabel _progress;
		[SerializeField] private UILabel _progressTitle;
		[SerializeField] private UILabel _title;
		[SerializeField] private UISprite _clearIcon;
		[SerializeField] private UISprite _arrowIcon;

		// サムネイルアイテム
		[SerializeField] private GameObject _thumbBase;

		// 報酬受け取りボタン
		[SerializeField] private DalnomexButtonBase _receiveButton;

		// ミッション管理画面遷移ボタン
		[SerializeField] private DalnomexButtonBase _missionButton;

		[SerializeField] private ListCellLockedScreen _lockedScreen;

		public Action onClickMission;
		public Action onClickReceive;

		private DalnomexThumbnailController _thumb;

		// ボタン上テキスト
		private UILabel _buttonLabel;

		public enum STATUS_TYPE
		{
			CHALLENGE,
			CLEAR,
			RECEIVED
		}

		private void Awake()
		{
			_receiveButton.onClick = OnClickReceiveButton;
			_missionButton.onClick = OnClickMissionButton;


			// ボタンラベルがローカライズ必ずなので最初から取っておく
			if(_receiveButton != null)
			{
				// The label's UILocalize is removed so the text Enable assigns is kept.
				_buttonLabel = _receiveButton.GetComponentInChildren<UILabel>(true);
				if(_buttonLabel != null)
				{
					var localize = _buttonLabel.GetComponent<UILocalize>();
					if(localize != null)
					{
						GameObject.Destroy(localize);
					}
				}
			}
		}

		public void Enable(EndContentMissionInfo mission)
		{
			_container.SetActive(true);

			// ユーザーの進捗
			EndContentProgressMissionInfo userMission = DalnomexDataManager.GetEndContentData().GetMission(mission.ecMissionId);
			// False when the stage is locked or conditions fail; it zeroes progress and triggers
			// the lock screen below.
			bool conditionChecked = DalnomexDataManager.GetEndContentData().GetStage(mission.ecStageId).unlock && DalnomexConditionUtility.CheckCondition(mission.conditions);

			// 表示内容を作る
			STATUS_TYPE status = STATUS_TYPE.CHALLENGE;
			int detail = mission.detail.value;
			int progress = 0;
			// No user record stays CHALLENGE at 0; with detail 10 and progress 12, progress caps
			// at 10 and becomes RECEIVED if cleared, else CLEAR.
			if(userMission != null)
			{
				progress = conditionChecked ? Mathf.Min(detail, userMission.progress) : 0;

				if(detail == progress)
				{
					if(userMission.isCleared)
					{
						status = STATUS_TYPE.RECEIVED;
					}
					else
					{
						status = STATUS_TYPE.CLEAR;
					}
				}
			}

			// Zero progress skips the division, so a detail of 0 never divides.
			if(progress == 0)
			{
				_gauge.value = 0;
			}
			else
			{
				_gauge.value = (float)progress / (float)detail;
			}

			_progress.text = string.Format("{0}/{1}", progress, detail);
			_progressTitle.text = (mission.category == GameEnum.EcMissionCategory.COLLECT_ITEM) ? Localize.Get("ec.map.stage.need_num") : Localize.Get("ec.map.stage.progress");
			_title.text = mission.name;

			// ボタンテキスト
			if(_buttonLabel != null)
			{
				_buttonLabel.text = Localize.Get((mission.category == GameEnum.EcMissionCategory.COLLECT_ITEM) ? "ec.map.mission.cell.receive.item" : "ec.map.mission.cell.receive");
			}

			// CLEAR enables receive and blocks navigation; CHALLENGE dims receive to 0.3 and
			// allows navigation; RECEIVED hides receive and shows the clear icon.
			if(status == STATUS_TYPE.CLEAR)
            {
                // クリア済み
                _clearIcon.enabled = false;

				// ボタン状態
				_receiveButton.gameObject.SetActive(true);
				_receiveButton.widget.alpha = 1.0f;
				_receiveButton.enabledCollider = true;

				_missionButton.enabledCollider = _arrowIcon.enabled = false;
			}
			else if(status == STATUS_TYPE.CHALLENGE)
			{
				// UI状態
				_clearIcon.enabled = false;

				// ボタン状態
				_receiveButton.gameObject.SetActive(true);
				_receiveButton.widget.alpha = 0.3f;
				_receiveButton.enabledCollider = false;

				_missionButton.enabledCollider = _arrowIcon.enabled = true;
			}
			else if(status == STATUS_TYPE.RECEIVED)
			{
				// UI状態
				_clearIcon.enabled = true;

				// ボタン状態
				_receiveButton.gameObject.SetActive(false);

				_missionButton.enabledCollider = _arrowIcon.enabled = false;
			}

			// Made once per view at size 64 and reused.
			if(_thumb == null)
			{
				_thumb = DalnomexThumbnailController.Create(_thumbBase, 64);
				_thumb.SetDepth(5);
			}

			// Rewards show only when the normal rewards split into at least one entry.
			if(mission.rewards != null && Network.RewardHelper.Divide(mission.rewards.normal).Count > 0)
			{
				_thumb.UpdateReward(mission.rewards);
                _thumb.UpdateRewardExpand(mission.rewards);
				_thumb.gameObject.SetActive(true);
			}
			else
			{
				_thumb.gameObject.SetActive(false);
			}

			// ロック要素が入ったらロック画面出して機能ブロックする
			if(!conditionChecked)
			{
				// ボタン状態
				_missionButton.enabledCollider = _receiveButton.enabledCollider = false;

                // Runs after the status step so it overrides both colliders; a failed time
                // condition picks the time message, anything else the unlock message.
                if(mission.conditions != null && !DalnomexConditionUtility.CheckCondition(mission.conditions.time))
                {
                    _lockedScreen.Enable(Localize.Get("ec.map.mission.cell.lock_screen.time"));
                }
                else
                {
				    _lockedScreen.Enable(Localize.Get("ec.map.mission.cell.lock_screen.unlock"));
                }
			}
			else
			{
				_lockedScreen.Disable();
			}
		}

		public void OnClickMissionButton()
		{
			onClickMission.InvokeSafe();
		}

		public void OnClickReceiveButton()
		{
			onClickReceive.InvokeSafe();
		}

		public void Disable()
		{
			_container.SetActive(false);
		}
	}
}
