/*
 * Shows a card's skill icons and, beside them, the details of one chosen skill. Awake gives the
 * skills component one click action per slot and sets SKILL mode before its first Setup. Setup
 * stores the parameter that the click actions later read and opens on skill 1's details.
 */
using System;
using System.Collections.Generic;

using TalsaRa;

using DG.Tweening;


using UnityEngine;

namespace Home.CardDetail
{
    public class CardDetailSkillContainer : CardDetailUIContainerBase
    {
        [SerializeField]
        private CardDetailParameterSkills skills;

        [SerializeField]
        private CardDetailSkillScrollView scrollView;

        private CardDetailModuleParameter param;

        void Awake()
        {
            this.skills.skillClickActions = new List<Action> {
                this.OnClickkillLeader,
                this.OnClickSkill1,
                this.OnClickSkill2,
                this.OnClickSkill3,
            };
            this.skills.mode = CardDetailUIMode.SKILL;
        }

        public void Setup(CardDetailModuleParameter param)
        {
            this.param = param;

            skills.Setup(param.card.skills, param.skillLevels);

            // Starts with skill 1, not the leader, at the level in slot 1 of param.skillLevels.
            scrollView.Setup(param.card, param.card.skills.skill1Info, param.skillLevels[1]);
        }

        public override Sequence GetSwitchOutSequence()
        {
            return DalnomexCommonAnimation.CommonTransition.SpecifiedSlideOut(widget, new Vector3(ScreenManager.ScreenSize.x, transform.localPosition.y, transform.localPosition.z));
        }

        private void OnClickkillLeader()
        {
            // The leader's info is looked up in the master data using param.card.skills.leader;
            // the other slots use info already on the card.
            scrollView.Setup(param.card, DalnomexDataManager.GetMaster().GetSkillInfo(param.card.skills.leader), param.skillLevels[0]);
        }

        private void OnClickSkill1()
        {
            scrollView.Setup(param.card, param.card.skills.skill1Info, param.skillLevels[1]);
        }

        private void OnClickSkill2()
        {
            scrollView.Setup(param.card, param.card.skills.skill2Info, param.skillLevels[2]);
        }

        private void OnClickSkill3()
        {
            scrollView.Setup(param.card, param.card.skills.skill3Info, param.skillLevels[3]);
        }
    }
}
