/*
 * Shows one skill slot of the enhance page: a lazily created skill thumbnail, a level or MAX
 * label, and an empty marker when the slot has no skill. SetUp() resets the slot to empty.
 * SetUp(card, skillId, skillLevel) falls back to that reset for an empty id; otherwise it records
 * the card and skill, which hasSkill and isMaxLevel then report.
 */
using UnityEngine;
using DG.Tweening;

namespace Home.Card
{
	public class CardEnhanceMemberSkillController : MonoBehaviour 
	{
		const int SKILL_ICON_SIZE = 40;
		const int SKILL_ICON_DEPTH = 4;

		readonly Color32 UNDEFINED_ATTRIBUTE_COLOR = new Color32(135, 154, 161, 255);

		[SerializeField] CardEnhanceDisplay display;
		[SerializeField] UILabel levelText;
		[SerializeField] GameObject skillIcon;
		[SerializeField] UILabel upLabel;
		[SerializeField] UISprite arrowSprite;
		[SerializeField] UISprite emptySprite;

		public bool isMaxLevel { get { return _isMaxLevel; } }
		/// <summary>
		/// True only after SetUp(card, skillId, skillLevel) with a non-empty id, since the
		/// no-argument SetUp clears both fields.
		/// </summary>
		public bool hasSkill { get { return _card != null && _currentSkill != null; } }


		Sequence _seq;
		Network.CardInfo _card;
		Network.SkillInfo _currentSkill;
		bool _isMaxLevel;
		DalnomexThumbnailController _thumbnailController;


		public void SetUp()
		{
			this.levelText.text = Localize.Get("home.card_detail.level.other1", "-");
			this._card = null;
			this._currentSkill = null;
			if (this._thumbnailController == null)
			{
				this._thumbnailController = DalnomexThumbnailController.Create(this.skillIcon, CardEnhanceMemberSkillController.SKILL_ICON_SIZE);
				this._thumbnailController.SetDepth(CardEnhanceMemberSkillController.SKILL_ICON_DEPTH);
			}
			// The thumbnail object is kept for reuse and only deactivated.
			this._thumbnailController.gameObject.SetActive(false);
			this.emptySprite.enabled = true;
			this.levelText.color = UNDEFINED_ATTRIBUTE_COLOR;
			this.upLabel.enabled = false;
			this.arrowSprite.enabled = false;
			this._isMaxLevel = false;
		}

		public void SetUp(Network.CardInfo card, string skillId, int skillLevel)
		{
			if (string.IsNullOrEmpty(skillId))
			{
				SetUp();
				return;
			}
			this.emptySprite.enabled = false;
			if (this._thumbnailController == null)
			{
				this._thumbnailController = DalnomexThumbnailController.Create(this.skillIcon, CardEnhanceMemberSkillController.SKILL_ICON_SIZE);
				this._thumbnailController.SetDepth(CardEnhanceMemberSkillController.SKILL_ICON_DEPTH);
			}
			// The thumbnail is refreshed only when the skill id changes, so repeated setups with
			// the same skill keep the existing icon.
			if (this._currentSkill == null || this._currentSkill.skillId != skillId)
			{
				this._thumbnailController.gameObject.SetActive(true);
				this._thumbnailController.UpdateSkill(DalnomexDataManager.GetMaster().GetSkillInfo(skillId), 0);
			}
			this._card = card;
			this._currentSkill = DalnomexDataManager.GetMaster().GetSkillInfo(skillId);

			this.upLabel.enabled = false;
			this.arrowSprite.enabled = false;
			// Max requires an exact match with the master's maxLevel. Any other level shows the
			// numeric label.
			this._isMaxLevel = this._currentSkill.maxLevel == skillLevel;
			if (this._isMaxLevel)
			{
				this.levelText.text = Localize.Get("home.card_detail.level.max");
			}
			else
			{
				this.levelText.text = Localize.Get("home.card_detail.level.other1", skillLevel);
			}
			this.levelText.color = UNDEFINED_ATTRIBUTE_COLOR;
		}
	}
}
