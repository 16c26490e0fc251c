/*
 * Fills the result panel shown after a supporter has been chosen: name, rank, grade, the support
 * points earned, the supporter's main card and the current user's point total. Create loads the
 * prefab and attaches it to a parent. SetContent then reads the supporter data, the master data
 * for the grade and the stage, and the campaign multiplier for that stage's area.
 */
using TalsaRa;
using UnityEngine;
using System;

/// <summary>
/// 支援被支援選択後のリザルトコンテンツ
/// </summary>
namespace Home.Quest
{
	public class QuestResultSupporterContent : MonoBehaviourExtend
	{
		[SerializeField]
		private GameObject cardThumbParent;

		[SerializeField]
		private UILabel userName;

		[SerializeField]
		private UILabel userLevel;

		[SerializeField]
		private UILabel userRank;

		[SerializeField]
		private UILabel supportPoint;

		[SerializeField]
		private TextureAssetLoader gradeTexture;

		[SerializeField]
		private UILabel userSupportPoint;

		/// <summary>
		/// Puts the new instance under the parent's local transform and on the parent's layer, so
		/// the parent's camera renders it.
		/// </summary>
		public static QuestResultSupporterContent Create(GameObject parent)
		{
			var content = GameObject.Instantiate(Resources.Load<QuestResultSupporterContent>("Prefabs/Window/Quest/QuestResultSupporterContent"));
			content.MoveParentWithLocalTransform(parent);
			content.SetLayer(parent.layer);

			return content;
		}

		public void SetContent(Network.SupporterInfo supporter, string stageId)
		{
			userName.text = supporter.user.name;
			// The level label is filled from the supporter's rank value.
			userLevel.text = Localize.Get("home.quest_support.level", supporter.user.rank);
			userRank.text = DalnomexDataManager.GetMaster().GetGradeInfo(supporter.user.gradeId).name;

			var stageInfo = DalnomexDataManager.GetMaster().GetStageInfo(stageId);
			// The SUPPORT campaign multiplier is looked up by the area that owns the stage, so one
			// stage ID decides which area campaign applies.
			var magnification = CampaignHelper.GetMagnification(stageInfo.area.areaId, GameEnum.CampaignType.SUPPORT);
			// The shown gain is the base point for the supporter type times the multiplier. For
			// example, a base of 10 with a multiplier of 2 shows "+20".
			supportPoint.text = String.Format("+{0}", QuestHelper.GetSupportPoint(supporter.type) * magnification);

			var thumbnail = DalnomexThumbnailController.Create(cardThumbParent, DalnomexThumbnailController.ThumbSize.SIZE_L);
			thumbnail.SetDepth(5);
			thumbnail.UpdateCard(supporter.mainCard);

			// ポイント更新
			userSupportPoint.text = DalnomexDataManager.GetUser().supportPoint.ToString();

			// グレードアイコン
			gradeTexture.LoadAsset(DalnomexResourceDefine.Image.GetArenaIcon(supporter.user.gradeId));
		}
	}
}
