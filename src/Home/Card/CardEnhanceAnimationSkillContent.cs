/*
 * Shows which of a card's three skills gained levels after enhancement. SetContent fills one
 * module per changed skill, in skill order, and anchors the background's bottom to the last filled
 * module. It then waits one frame before sizing the parent window from the background's height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;
using DG.Tweening;
using Network;

namespace Home.Card
{
	// スキルレベルアップ演出表示.
	public class CardEnhanceAnimationSkillContent : MonoBehaviourExtend
	{
		[SerializeField] private List<CardEnhanceAnimationSkillModule> skillModules;
		[SerializeField] private List<UISprite> borders;
		[SerializeField] private UISprite baseSprite;
		[SerializeField] private GameObject container;

		public static CardEnhanceAnimationSkillContent Create(GameObject parent)
		{
			var prefab = Resources.Load<CardEnhanceAnimationSkillContent>("Prefabs/Window/Card/CardEnhanceAnimationSkillContent");
			var instance = GameObject.Instantiate(prefab);
			instance.MoveParentWithLocalTransform (parent);
			instance.SetLayer (parent.layer);
			return instance;
		}

		/// <summary>
		/// Index of the next free module slot. It is never reset here, so every SetSkillModule
		/// call, including calls from a later SetContent, moves on to the next slot.
		/// </summary>
		private int currentIndex = 0;

		public void SetContent(CardEnhanceAnimationSkillWindow window, UserCardInfo before, UserCardInfo after)
		{
			if(before.skillLevels.skill1 != after.skillLevels.skill1)
				SetSkillModule(after.masterCard.skills.skill1Info, before.skillLevels.skill1, after.skillLevels.skill1);
			if(before.skillLevels.skill2 != after.skillLevels.skill2)
				SetSkillModule(after.masterCard.skills.skill2Info, before.skillLevels.skill2, after.skillLevels.skill2);
			if(before.skillLevels.skill3 != after.skillLevels.skill3)
				SetSkillModule(after.masterCard.skills.skill3Info, before.skillLevels.skill3, after.skillLevels.skill3);

			StartCoroutine (SetWindowHeight(window));
		}

		private IEnumerator SetWindowHeight(CardEnhanceAnimationSkillWindow window)
		{
			// Waiting one frame lets the new bottom anchor update baseSprite.height before it is
			// read.
			yield return null;
			// Example: a background 300 high gives a window height of 586 and a container y of
			// 130.
			window.SetWindowSize<CardEnhanceAnimationSkillWindow> (DalnomexCommonWindowBase.WindowSize.SIZE_M, baseSprite.height + 116 + 170);
			container.transform.localPosition = new Vector3 (0f, baseSprite.height / 2f - 20f, 0f);
		}


		private void SetSkillModule(SkillInfo skill, int before, int after)
		{
			if (currentIndex > 0) {
				// The border before a module is shown only from the second module onward.
				borders [currentIndex - 1].enabled = true;
			}
			skillModules [currentIndex].Set (skill, before, after);
			var anc = baseSprite.bottomAnchor;
			anc.Set (skillModules [currentIndex].anchorTarget, 0f, -20f);
			currentIndex++;
		}

	}
}
