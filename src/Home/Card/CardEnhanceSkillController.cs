/*
 * Coordinates the three skill slots of the enhance page and a looping skill-up hint made of two
 * gradients and a fading text. SetUp(userCard) fills the slots from the card's master skills and
 * levels. Each SetMaterial overload then uses the selected cards or items to decide whether any
 * slot can still level up, and calls SkillUpAnimation or StopAnimation. isSkillUp reflects which
 * of the two ran last.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Home.Card
{
	public class CardEnhanceSkillController : MonoBehaviour 
	{
		[SerializeField] CardEnhanceMemberSkillController skill1;
		[SerializeField] CardEnhanceMemberSkillController skill2;
		[SerializeField] CardEnhanceMemberSkillController skill3;
		[SerializeField] private UISprite leftGradient;
		[SerializeField] private UISprite rightGradient;
		[SerializeField] private UILabel skillupText;

		/// <summary>
		/// Slots without a skill count as maxed, so a card with no skills reports true.
		/// </summary>
		public bool isAllSkillMax
		{
			get
			{
				if (skill1.hasSkill && ! skill1.isMaxLevel)
				{
					return false;
				}
				if (skill2.hasSkill && ! skill2.isMaxLevel)
				{
					return false;
				}
				if (skill3.hasSkill && ! skill3.isMaxLevel)
				{
					return false;
				}
				return true;
			}
		}
		public bool isSkillUp { get; private set; }

		private Sequence seq;
		Network.UserCardInfo userCard;

		private void Start ()
		{
			leftGradient.enabled = false;
			rightGradient.enabled = false;
			skillupText.enabled = false;
			userCard = null;
		}

		/* スキルなしに */
		public void SetUp()
		{
			StopAnimation();
			skill1.SetUp();
			skill2.SetUp();
			skill3.SetUp();
			userCard = null;
		}

		/* カード選択UIを開いた */
		public void SetUp(Network.UserCardInfo userCard)
		{
			this.userCard = userCard;
			StopAnimation();
			skill1.SetUp(userCard.masterCard, userCard.masterCard.skills.skill1, userCard.skillLevels.skill1);
			skill2.SetUp(userCard.masterCard, userCard.masterCard.skills.skill2, userCard.skillLevels.skill2);
			skill3.SetUp(userCard.masterCard, userCard.masterCard.skills.skill3, userCard.skillLevels.skill3);
		}

		/* 選んだカードを開いた。ピンク文字&アニメーションにするかどうかの判定 */
		public void SetMaterial(List<Network.UserCardInfo> materials)
		{
			// Card materials are ignored until SetUp(userCard) has set a target.
			if (userCard == null)
			{
				return;
			}

			bool isExists = false;
			foreach (var m in materials)
			{
				// A material counts when it shares the target's cardId.
				if (m.cardId == userCard.cardId)
				{
					isExists = true;
					break;
				}
			}
			if (isExists && (skill1.hasSkill && ! skill1.isMaxLevel || skill2.hasSkill && ! skill2.isMaxLevel || skill3.hasSkill && ! skill3.isMaxLevel))
			{
				SkillUpAnimation();
			}
			else
			{
				StopAnimation();
			}
		}

		/* 選んだアイテムを開いた。ピンク文字&アニメーションにするかどうかの判定 */
		public void SetMaterial(Dictionary<Network.UserItemInfo, int> selectItems)
		{
			// Sums the quantities of SKILL_LEVEL items only. A null dictionary yields 0, which
			// stops the hint.
			int num = 0;
			if (selectItems != null)
			{
				foreach (var item in selectItems)
				{
					if (item.Key.item.effect.category == GameEnum.ItemCategory.SKILL_LEVEL)
					{
						num += item.Value;
					}
				}
			}
			if (num > 0 && (skill1.hasSkill && ! skill1.isMaxLevel || skill2.hasSkill && ! skill2.isMaxLevel || skill3.hasSkill && ! skill3.isMaxLevel))
			{
				SkillUpAnimation();
			}
			else
			{
				StopAnimation();
			}
		}

		public void SkillUpAnimation()
		{
			leftGradient.enabled = true;
			rightGradient.enabled = true;
			skillupText.enabled = true;
			isSkillUp = true;
			// The sequence is built only once. Repeated calls while it exists only re-enable the
			// visuals and do not restart it.
			if (seq == null)
			{
				seq = DOTween.Sequence();
				// Each loop holds for 2 s, fades the text out over 0.5 s, pauses 0.2 s and fades
				// back in over 0.5 s, so one cycle lasts 3.2 s. SetLoops(-1) repeats it endlessly.
				seq.AppendInterval(2.0f);
				seq.Append(
					DOTween.To(
						() => skillupText.alpha,
						a => skillupText.alpha = a,
						0.0f,
						0.5f).SetEase(Ease.OutQuad));
				seq.AppendInterval(0.2f);
				seq.Append(
					DOTween.To(
						() => skillupText.alpha,
						a => skillupText.alpha = a,
						1.0f,
						0.5f).SetEase(Ease.OutQuad));
				seq.SetLoops(-1);
				seq.Play();
			}
		}

		public void StopAnimation()
		{
			leftGradient.enabled = false;
			rightGradient.enabled = false;
			skillupText.enabled = false;
			if (seq != null)
			{
				seq.Kill();
				seq = null;
				// Alpha is restored because the tween may be killed partway through a fade.
				skillupText.alpha = 1.0f;
			}
			isSkillUp = false;
		}
	}
}
