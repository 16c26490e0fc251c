/*
 * Shows a leader skill as a tinted headline, a localized name line, a shortened description and a
 * skill thumbnail, or a "- - -" placeholder with no thumbnail when the skill is null.
 */
using UnityEngine;
using System;

namespace Home.Tower
{
	public class WinnerLeaderSkill : TalsaRa.MonoBehaviourExtend
	{
		private readonly Color32 UNDEFINED_ATTRIBUTE_COLOR = new Color32(135, 154, 161, 255);

		private readonly string NON_TEXT = "- - -";
		private const int MAX_DESCRIPTION_LENGTH = 25;


		[SerializeField]
		private UISprite skillHeadline;
		[SerializeField]
		private UIWidget skillThumbBase;
		[SerializeField]
		private UILabel skillName;
		[SerializeField]
		private UILabel skillDescription;

		private DalnomexThumbnailController leaderSkillThumb;


		// === Function =============================================================================

		public void SetupLeaderSkill(Network.SkillInfo skill, Color c)
		{
			// Does nothing unless all four widgets are assigned, so the thumbnail is never created
			// without its base.
			if (skillHeadline == null || skillThumbBase == null || skillName == null || skillDescription == null)
			{
				return;
			}

			// Thumbnail is created on the first call and reused after that.
			if (leaderSkillThumb == null)
			{
				leaderSkillThumb = DalnomexThumbnailController.Create(skillThumbBase.gameObject, skillThumbBase.width);
				leaderSkillThumb.SetDepth(skillThumbBase.depth + 2);
			}

			if (skill == null)
			{
				skillHeadline.color = UNDEFINED_ATTRIBUTE_COLOR;
				skillName.text = Localize.Get("home.card_deck.leader_skill", NON_TEXT);
				skillDescription.text = String.Empty;

				leaderSkillThumb.gameObject.SetActive(false);
			}
			else
			{
				skillHeadline.color = c;
				skillName.text = Localize.Get("home.card_deck.leader_skill", skill.name);
				// Description is shortened by CardDisplayUtil.TruncateString to
				// MAX_DESCRIPTION_LENGTH (25).
				skillDescription.text = Home.Card.CardDisplayUtil.TruncateString(skill.description, MAX_DESCRIPTION_LENGTH);

				// The thumbnail is given skill level 0.
				leaderSkillThumb.UpdateSkill(skill, 0);
				leaderSkillThumb.gameObject.SetActive(true);
			}
		}
	}
}
