/*
 * Builds the tower boss-information panel by stacking boxes under the boss header: grade rewards,
 * skills, recommended cards and a lose tip. Each box is added only when its data exists.
 * contentBottom acts as the layout cursor: it starts at 246, grows by each box's height plus an 8
 * gap, and finally becomes the panel height. Long presses on cards and skills are forwarded
 * through ShowCardDetail and OpenSkillPopup when those are set.
 */
using System;
using UnityEngine;
using TalsaRa;
using DG.Tweening;
using Home.Gacha;
using Home.Event;

namespace Home.Tower
{
	public class TowerEnemyInfoRealCell : EventBossInfoRealCell {

		[SerializeField] private TowerRecommendCard cardPrefab;

		protected BossInfoBox cardBox;

		public Action<SkillInfoButton> OpenSkillPopup { get; set; }
		public Action<Network.CardInfo> ShowCardDetail { get; set; }

		public static TowerEnemyInfoRealCell Create (TowerEnemyInfoRealCell prefab, Network.TowerStageScoreInfo bossInfo, string stageId)
		{
			var obj = UnityEngine.Object.Instantiate (prefab);
			obj.Setup (bossInfo, stageId);
			return obj;
		}			

		public void Setup(Network.TowerStageScoreInfo stageInfo, string stageId)
		{
			// A 100-high reward box followed by a 60-high skill box places the skill box at 354
			// and gives a final height of 422.
			contentBottom = 246;
			UpdateBossInfo (stageInfo);
			var userStage = DalnomexDataManager.GetUser().GetUserStage(stageId);
			rewardBox = CreateGradeRewardBox (stageInfo.stageAddInfo, userStage);
			if (rewardBox != null) {
				rewardBox.SetVerticalAnchor (this.transform, contentBottom);
				contentBottom += rewardBox.BoxHight + 8;
			}
			skillBox = CreateSkillBox(stageInfo.stageAddInfo);
			if(skillBox != null) {
				skillBox.SetVerticalAnchor (this.transform, contentBottom);
				contentBottom += skillBox.BoxHight + 8;
			}
			cardBox = CreateRecommendCardBox (stageInfo.stageAddInfo);
			if (cardBox != null) {
				cardBox.SetVerticalAnchor (this.transform, contentBottom);
				contentBottom += cardBox.BoxHight + 8;
			}
			var stage = DalnomexDataManager.GetMaster().GetStageInfo(stageId);
			// The tips box is created only when the master stage, its mode and a non-empty lose
			// tip all exist.
			if(stage != null && stage.mode != null && !string.IsNullOrEmpty(stage.mode.loseTip)) {
				tipsBox = CreateLoseTipsBox(stage.mode.loseTip);
				tipsBox.SetVerticalAnchor (this.transform, contentBottom);
				contentBottom += tipsBox.BoxHight + 8;
			}

			animationBase.height = contentBottom;
			animationBase.ResetAndUpdateAnchors ();
		}			

		void _OnSkillLongPress(SkillInfoButton button)
		{
			if (OpenSkillPopup != null) {
				OpenSkillPopup (button);
			}
		}

		void _OnCardLongPress(Network.CardInfo cardInfo)
		{
			if (ShowCardDetail != null) {
				ShowCardDetail(cardInfo);
			}
		}

		/// <summary>
		/// Returns null when there are no recommended card ids. Each card cell anchors at the box's
		/// current content bottom before it is added with its height, so cards stack in id order;
		/// only the first card hides its top line.
		/// </summary>
		protected BossInfoBox CreateRecommendCardBox (Network.EventScoreStageInfo stageAddInfo)
		{
			if (stageAddInfo == null || stageAddInfo.recommendCardIds == null || stageAddInfo.recommendCardIds.Count == 0) {
				return null;
			}
			var box = BossInfoBox.Create (gameObject, boxPrefab, Localize.Get ("tower.floor_info.bossskill.title"));
			bool topVisible = true;
			foreach(var cardId in stageAddInfo.recommendCardIds) {
				var cell = TowerRecommendCard.Create (cardPrefab, cardId, _OnCardLongPress, _OnSkillLongPress);
				cell.SetVerticalAnchor (box.transform, box.ContentBottom);
				if (topVisible) {
					cell.HideTopLine ();
					topVisible = false;
				}
				box.AddChildContent (cell, cell.Height);
			}
			return box;
		}
	}

	public class TowerEnemyInfoVirtualCell : EventBossInfoVirtualCell {
		public TowerEnemyInfoVirtualCell(float height) : base(height)
		{
		}
	}
}
