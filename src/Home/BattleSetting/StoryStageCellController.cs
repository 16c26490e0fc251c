/*
 * Fills one story stage list cell from the stage data and the user's progress: the background
 * image, the stage name, the lock screen, the first-time reward thumbnail, and the clear and new
 * markers. Setup may be called again for a reused cell. The thumbnail is created on the first call
 * and updated afterwards.
 */
using UnityEngine;
using TalsaRa;
using GameEnum;


namespace Home.BattleSetting
{
	/// <summary>
	/// ストーリーステージリストのセルコントローラです.
	/// </summary>
	public class StoryStageCellController : MonoBehaviourExtend
	{
		/// <summary>
		/// 背景.
		/// </summary>
		[SerializeField]
		protected TextureAssetLoader bgTex;

		/// <summary>
		/// ステージ名ラベル.
		/// </summary>
		[SerializeField]
		protected UILabel stageName;

		/// <summary>
		/// 新着.
		/// </summary>
		[SerializeField]
		protected UISprite newSprite;

		/// <summary>
		/// クリア.
		/// </summary>
		[SerializeField]
		protected UISprite clearIcon;
		
		/// <summary>
		/// サムネイルを表示させるwidget.
		/// </summary>
		[SerializeField]
		protected UIWidget thumbBase;

		/// <summary>
		/// 開放条件が達成されていなかった場合に前面に表示されるLockedscreen.
		/// </summary>
		[SerializeField]
		protected ListCellLockedScreen lockedScreen;

		[SerializeField]
		protected UISprite clearBg;

		private DalnomexThumbnailController _rewardThumb;

		/// <summary>
		/// Every element is set on each call, so nothing from a previous stage stays visible on a
		/// reused cell.
		/// </summary>
		public void Setup(Network.StageInfo stage, Network.UserStageInfo userStage)
		{
			SetBackground(stage);
			
			stageName.text = stage.name;
			
			if (userStage.isChallengeable) {
				lockedScreen.Disable();
			} else {
				lockedScreen.Enable(QuestHelper.GetLockedDescription(stage));
			}
			
			// Created only once per cell; later calls reuse it and only refresh the rewards.
			if (_rewardThumb == null) {
				_rewardThumb = DalnomexThumbnailController.Create(thumbBase.gameObject, thumbBase.width);
				_rewardThumb.SetDepthWithRoot(thumbBase.depth);
				_rewardThumb.ActiveDetailWindow(true);
			}
			if (stage.firstTimeRewards != null && stage.firstTimeRewards.normal != null) {
				_rewardThumb.UpdateReward(stage.firstTimeRewards);
				_rewardThumb.UpdateRewardExpand(stage.firstTimeRewards);						
				thumbBase.gameObject.SetActive(true);
			} else {
				// ドロップ報酬がないとき
				thumbBase.gameObject.SetActive(false);
			}
			
			// Unlike the score cell, no grade sprite is set; the clear icon and its background
			// simply switch together.
			clearBg.gameObject.SetActive(userStage.status == UserStageStatusType.CLEAR);
			clearIcon.gameObject.SetActive(userStage.status == UserStageStatusType.CLEAR);
			newSprite.gameObject.SetActive(userStage.status == UserStageStatusType.NOT_CALLENGE && userStage.isChallengeable);
		}

		/// <summary>
		/// 背景の画像をセットします
		/// </summary>
		/// <param name="stage">Stage.</param>
		private void SetBackground(Network.StageInfo stage)
		{
			// Passes no callback, so the cell does not react to the load result. The name is not
			// checked for emptiness here.
			bgTex.LoadAsset(stage.background, null);
		}
	}
}
