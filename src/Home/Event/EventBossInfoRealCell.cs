/*
 * Fills one scroll-list cell with a boss's weak weapons, weak attribute, traits, resistances and
 * skill icons. It then stacks up to three BossInfoBox panels below them: grade rewards, boss
 * skills and a defeat tip. Setup drives everything in a fixed order, using contentBottom as a
 * cursor that starts at INFOBOX_START_POS_Y and grows by each box's height plus INFOBOX_MARGIN_Y.
 * The final cursor value becomes the cell's height, which callers read through Height after Setup.
 * Each box is built by a Create helper that anchors its children at the box's running
 * ContentBottom before adding them.
 */
using System.Collections.Generic;
using TalsaRa;
using UnityEngine;
using Dalnomex;

namespace Home.Event
{
	/// <summary>
	/// コンテンツのスクロールビュー内のセルを表すスクリプト.
	/// </summary>
	public class EventBossInfoRealCell : ListRealCellBase ,Home.BattleSetting.IBattleSettingRealCellBase
	{
		protected const int INFOBOX_START_POS_Y = 246;
		protected const int INFOBOX_MARGIN_Y = 8;

		#region serialize members

		[SerializeField]
		protected UIWidget animationBase;
		/// <summary>
		/// ウィジェットベース
		/// </summary>
		public UIWidget animationBaseWidget { get { return this.animationBase; } }

		[SerializeField]
		protected UISprite weakAttr;
		[SerializeField]
		protected List<UISprite> weakWeapons;
		[SerializeField]
		protected List<UIWidget> effectiveSkills;
		[SerializeField]
		protected UILabel inherence;
		[SerializeField]
		protected UILabel resist;

		[SerializeField]
		protected BossInfoBox boxPrefab;
		[SerializeField]
		protected BossSkillDetail skillPrefab;
		[SerializeField]
		protected GradeRewardItem rewardPrefab;
		[SerializeField]
		protected LoseTips tipsPrefab;

		#endregion

		/// <summary>
		/// 縦幅.
		/// </summary>
		public float Height { get { return this.animationBase.height; } }

		protected List<DalnomexThumbnailController> effectiveSkillIcons;

		protected BossInfoBox rewardBox;
		protected BossInfoBox skillBox;
		protected BossInfoBox tipsBox;

		/// <summary>
		/// 下から順番に積み上げるためのパラメータ
		/// </summary>
		protected int contentBottom;

		/// <summary>
		/// 作成.
		/// </summary>
		/// <param name="prefab">プレハブ</param>
		/// <param name="bossInfo">表示するクエストの情報</param>
		/// <param name="stageId">stageId</param>
		public static EventBossInfoRealCell Create(EventBossInfoRealCell prefab, Network.TowerStageScoreInfo bossInfo, string stageId)
		{
			var cell = Instantiate(prefab);
			cell.Setup(bossInfo, stageId);
			return cell;
		}

		public void Setup(Network.TowerStageScoreInfo stageInfo, string stageId)
		{
			// The cursor starts at INFOBOX_START_POS_Y, so the first box sits 246 below the top.
			this.contentBottom = INFOBOX_START_POS_Y;

			//キャラ情報
			this.UpdateBossInfo(stageInfo);

			//報酬情報
			Network.UserStageInfo stageStatus = DalnomexDataManager.GetUser().GetUserStage(stageId);
			// Boxes are created, anchored and measured one at a time in this order, and each
			// anchor reads the cursor that the previous box advanced. Example: a reward box 248
			// high moves the cursor from 246 to 502, where the skill box then starts.
			this.rewardBox = this.CreateGradeRewardBox(stageInfo.stageAddInfo, stageStatus);
			if (this.rewardBox != null)
			{
				this.rewardBox.SetVerticalAnchor(transform, this.contentBottom);
				this.contentBottom += this.rewardBox.BoxHight + INFOBOX_MARGIN_Y;
			}

			//スキル
			this.skillBox = this.CreateSkillBox(stageInfo.stageAddInfo);
			if (this.skillBox != null)
			{
				this.skillBox.SetVerticalAnchor(transform, this.contentBottom);
				this.contentBottom += this.skillBox.BoxHight + INFOBOX_MARGIN_Y;
			}

			//負け時
			var stage = DalnomexDataManager.GetMaster().GetStageInfo(stageId);
			// The defeat tip box appears only when the stage master data has a non-empty loseTip.
			// CreateLoseTipsBox itself never returns null, so no null check follows.
			if (stage != null && stage.mode != null && !string.IsNullOrEmpty(stage.mode.loseTip))
			{
				this.tipsBox = this.CreateLoseTipsBox(stage.mode.loseTip);
				this.tipsBox.SetVerticalAnchor(transform, this.contentBottom);
				this.contentBottom += this.tipsBox.BoxHight + INFOBOX_MARGIN_Y;
			}

			// The cell's height equals the final cursor, so it includes a trailing margin after
			// the last box. Anchors are then refreshed against the new size.
			this.animationBase.height = this.contentBottom;
			this.animationBase.ResetAndUpdateAnchors();
		}

		protected void UpdateBossInfo(Network.TowerStageScoreInfo stageInfo)
		{
			// Icon controllers are built once per instance, one per serialized effectiveSkills
			// widget, and reused on later calls.
			if (this.effectiveSkillIcons == null)
			{
				this.effectiveSkillIcons = new List<DalnomexThumbnailController>();
				for (int i = 0; i < this.effectiveSkills.Count; i++)
				{
					var icon = DalnomexThumbnailController.Create(this.effectiveSkills[i].gameObject, this.effectiveSkills[i].width);
					icon.SetDepth(this.effectiveSkills[i].depth);
					icon.button.enabledCollider = false;
					this.effectiveSkillIcons.Add(icon);
				}
			}

			//有効武器
			if (stageInfo.stageAddInfo.bossWeakWeapon != null && stageInfo.stageAddInfo.bossWeakWeapon.Count > 0)
			{
				// Slots beyond the number of weak weapons are hidden. Weapons beyond the slot
				// count are not shown.
				for (int i = 0; i < this.weakWeapons.Count; i++)
				{
					if (i < stageInfo.stageAddInfo.bossWeakWeapon.Count)
					{
						this.weakWeapons[i].gameObject.SetActive(true);
						this.weakWeapons[i].spriteName = stageInfo.stageAddInfo.bossWeakWeapon[i].GetIconName();
					}
					else
					{
						this.weakWeapons[i].gameObject.SetActive(false);
					}
				}
			}
			else
			{
				this.weakWeapons.ForEach((weaponSprite) => weaponSprite.gameObject.SetActive(false));
			}

			//有効属性
			this.weakAttr.spriteName = stageInfo.stageAddInfo.bossWeakAttr.GetSmallIconName(false);
			
			// An empty or null value falls back to the localized no-text string.
			string inherenceText =
				!string.IsNullOrEmpty(stageInfo.stageAddInfo.validInherene) ? stageInfo.stageAddInfo.validInherene :
					Localize.Get("tower.floor_info.no_text");

			string resistText =
				!string.IsNullOrEmpty(stageInfo.stageAddInfo.useStateAbnormal) ? stageInfo.stageAddInfo.useStateAbnormal :
								Localize.Get("tower.floor_info.no_text");

			//有効特性
			this.inherence.text = Localize.Get("tower.floor_info.boss_inherence.title") + " " + inherenceText;
			//通常攻撃スキルに用いられる状態異常無効
			this.resist.text = Localize.Get("tower.floor_info.bossskill.resist") + " " + resistText;

			//有効スキル
			for (int i = 0; i < stageInfo.stageAddInfo.skillIconResouceIds.Count && i < this.effectiveSkillIcons.Count; i++)
			{
				// The loop stops at the shorter of the resource id list and the icon list, so
				// surplus ids are ignored and surplus icons are left untouched.
				this.effectiveSkillIcons[i].UpdateSkillByAssetName(DalnomexResourceDefine.Image.GetSkillIcon(stageInfo.stageAddInfo.skillIconResouceIds[i]));
			}
		}

		/// <summary>
		/// ボス攻撃スキル表示BOXを出す。
		/// </summary>
		protected BossInfoBox CreateSkillBox(Network.EventScoreStageInfo stageAddInfo)
		{
			// Returns null when there is nothing to show, so Setup skips the box and its margin
			// entirely.
			if (stageAddInfo == null || stageAddInfo.bossSkills.Count == 0)
			{
				return null;
			}

			var box = BossInfoBox.Create(this.gameObject, boxPrefab, Localize.Get("home.bigboss_info.bossskill.title"));
			var isFirst = true;
			foreach (var skill in stageAddInfo.bossSkills)
			{
				var sk = BossSkillDetail.Create(this.skillPrefab, skill.resourceId, skill.name, skill.description);
				// Each skill is anchored at the box's current ContentBottom before AddChildContent
				// advances it, so skills stack directly beneath each other. Reversing these two
				// calls would make them overlap. The first skill drops its top divider.
				sk.SetVerticalAnchor(box.transform, box.ContentBottom);
				if (isFirst)
				{
					sk.HideTopLine();
					isFirst = false;
				}
				
				box.AddChildContent(sk, sk.Height);
			}
			return box;
		}

		/// <summary>
		/// 獲得グレード報酬表示BOXを出す。
		/// </summary>
		/// <param name="stageAddInfo">ステージ情報</param>
		protected BossInfoBox CreateGradeRewardBox(Network.EventScoreStageInfo stageAddInfo, Network.UserStageInfo stageStatus)
		{
			// Uses the same stacking as CreateSkillBox; each reward item also receives the user's
			// stage status.
			if (stageAddInfo == null || stageAddInfo.gradeRewards == null || stageAddInfo.gradeRewards.Count == 0)
			{
				return null;
			}

			var box = BossInfoBox.Create(this.gameObject, boxPrefab, Localize.Get("home.bigboss_info.gradereward.title"));
			var isFirst = true;
			foreach (var grade in stageAddInfo.gradeRewards)
			{
				var gr = GradeRewardItem.Create(this.rewardPrefab);
				gr.SetupCellParam(grade, stageStatus);
				gr.SetVerticalAnchor(box.transform, box.ContentBottom);
				if (isFirst)
				{
					gr.HideTopLine();
					isFirst = false;
				}
				
				box.AddChildContent(gr, gr.Height);
			}
			return box;
		}

		/// <summary>
		/// 敗北時メッセージを出す。
		/// </summary>
		protected BossInfoBox CreateLoseTipsBox(string tips)
		{
			var box = BossInfoBox.Create(this.gameObject, this.boxPrefab, Localize.Get("tower.result.lose.title"));
			var tipsContent = LoseTips.Create(this.tipsPrefab, tips);
			// The single tip content is anchored at the box's starting ContentBottom of 44.
			tipsContent.SetVerticalAnchor(box.transform, box.ContentBottom);
			box.AddChildContent(tipsContent, tipsContent.Height);
			return box;
		}
	}
}
