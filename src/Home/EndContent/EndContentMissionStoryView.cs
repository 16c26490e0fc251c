/*
 * Fills one story mission cell in the end content mission list with a background, reward
 * thumbnail, cleared mark, story title and subtitle, and a lock overlay. The cell can be enabled
 * again for another mission, so each branch sets both the shown and the hidden state. A click on
 * the story button is passed out through onClickStory.
 */
using UnityEngine;
using System;
using TalsaRa;
using TalsaRa.InvokeExtension;
using Network;
using Dalnomex;

namespace Home.EndContent
{
	public class EndContentMissionStoryView : MonoBehaviour, IEndContentMissionCellView
	{
		[SerializeField]
		private GameObject _container;

		[SerializeField]
		private TextureAssetLoader _bgTexture;

		[SerializeField]
		private UISprite _vrIcon;

		[SerializeField]
		private UILabel _title;

		[SerializeField]
		private UILabel _subtitle;

		[SerializeField]
		private GameObject _thumbBase;

		[SerializeField]
		private DalnomexButtonBase _button;

		[SerializeField]
		private UISprite _clearIcon;

		[SerializeField]
		private ListCellLockedScreen _lockedScreen;

		/// <summary>
		/// Assigned by whoever owns the cell; called when the story button is clicked.
		/// </summary>
		public Action onClickStory;

		private DalnomexThumbnailController _thumb;

		void Start()
		{
			_button.onClick = OnClickStoryButton;
		}

		public void Enable(EndContentMissionInfo mission)
		{
			_container.SetActive(true);

			var userEC = DalnomexDataManager.GetEndContentData().GetMission(mission.ecMissionId);

			_bgTexture.LoadAsset(mission.background);

			// thumbが初期化されてない場合作成する
			if (_thumb == null)
			{
				_thumb = DalnomexThumbnailController.Create(_thumbBase, 64);
				_thumb.SetDepthWithRoot(5);
				_thumb.ActiveDetailWindow(true);
			}

			// The reward thumbnail appears only when the normal rewards yield at least one entry
			// after Divide.
			if (mission.rewards != null && mission.rewards.normal.Divide().Count > 0)
			{
				_thumb.UpdateReward(mission.rewards);
				_thumb.UpdateRewardExpand(mission.rewards);
				_thumb.gameObject.SetActive(true);
			}
			else
			{
				_thumb.gameObject.SetActive(false);
			}

			_clearIcon.enabled = userEC != null && userEC.isCleared;

			var ecStory = DalnomexDataManager.GetMaster().GetEndContentStory(mission.detail.targetId);
			_vrIcon.enabled = ecStory.vr;
			_title.text = ecStory.title;
			_subtitle.text = Localize.Get("ec.map.mission.cell.story.subtitle",ecStory.sequence);

			//解放されているか確認する
			var enableUnlock = DalnomexDataManager.GetEndContentData().GetStage(mission.ecStageId).unlock &&
			                   DalnomexConditionUtility.CheckCondition(mission.conditions);

			if (!enableUnlock)
			{
				// The collider is disabled here and re-enabled in the unlocked branch, so a
				// reused cell becomes clickable again.
				_button.enabledCollider = false;
				// A failing time condition gets its own lock message; any other failure shows the
				// generic unlock message.
				if (mission.conditions != null && !DalnomexConditionUtility.CheckCondition(mission.conditions.time))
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
				_button.enabledCollider = true;
				_lockedScreen.Disable();
			}
		}

		public void Disable()
		{
			_container.SetActive(false);
		}

		private void OnClickStoryButton()
		{
			InvocationHelper.InvokeSafe(onClickStory);
		}
	}
}
