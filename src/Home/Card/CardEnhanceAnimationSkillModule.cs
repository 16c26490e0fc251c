/*
 * Fills the skill panel shown after a card enhance: the skill thumbnail, its name, the level
 * before and after, and one localized line for each level gained. The after level shows a max
 * label instead of a number when it equals the skill's maximum. The description label is then
 * fitted to its printed text, and the base sprite's anchors are refreshed so the background
 * follows the text height.
 */
using UnityEngine;
using Network;
using System.Linq;
using System.Text;
using TalsaRa;

namespace Home.Card
{
	public class CardEnhanceAnimationSkillModule : MonoBehaviourExtend
	{
		[SerializeField]
		private GameObject thumbParent;
		[SerializeField]
		private UILabel beforeLevel;
		[SerializeField]
		private UILabel afterLevel;
		[SerializeField]
		private UILabel skillName;
		[SerializeField]
		private UILabel skillDescription;
		[SerializeField]
		private UISprite descriptionBase;
		public Transform anchorTarget { get { return descriptionBase.transform; } }

		static readonly string SKILL_LEVEL_DESCRIPTION_PREFIX = "home.card_detail.skill_level_description.";

		public void Set(SkillInfo skill,int beforeLv, int afterLv)
		{
			gameObject.SetActive(true);
			DalnomexThumbnailController thumb = DalnomexThumbnailController.Create(thumbParent, 80);
			thumb.SetDepth(3);
			thumb.UpdateSkill(skill);
			skillName.text = skill.name;
			beforeLevel.text = beforeLv.ToString();
			if(skill.maxLevel == afterLv)
			{
				afterLevel.text = Localize.Get("home.card_enhance.skill_window.max");
			}
			else 
			{
				afterLevel.text = afterLv.ToString();
			}
			StringBuilder sb = new StringBuilder();
			// Level i reads skillLevelList[i-1]. Going from 2 to 4 gives i = 3 and 4, which read
			// indices 2 and 3. If afterLv is not above beforeLv, no lines are added.
			for(int i = beforeLv+1; i <= afterLv;i++)
			{
				string levelUpDescription = Localize.Get(SKILL_LEVEL_DESCRIPTION_PREFIX + skill.skillLevelList[i-1].levelUpDescription.ToString().ToLower());
				string message = Localize.Get("home.card_enhance.skill_window.skill_level",i,levelUpDescription);
				// The last line is appended without a newline, so the text has no trailing blank
				// line.
				if(afterLv == i)
				{
					sb.Append(message);
				}
				else 
				{
					sb.AppendLine(message);
				}
			}
			skillDescription.text = sb.ToString();
			skillDescription.MakePixelPerfect();
			// The label height becomes the printed text height plus 5 units of padding.
			skillDescription.height = (int)skillDescription.printedSize.y + 5;
			descriptionBase.ResetAndUpdateAnchors();
		}
	}
}
