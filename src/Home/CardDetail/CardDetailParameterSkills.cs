/*
 * Builds a thumbnail for each skill root once, wires index-bound click and long-press handlers,
 * and fills the thumbnails from a card's skill list. Setup must run before any press: it calls
 * Initialize, stores the skill infos and records one level per thumbnail for the long-press popup
 * to read. Clicks are forwarded by index to skillClickActions, which a container supplies; long
 * presses open the skill detail popup.
 */
using Network;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Home.CardDetail
{
    public class CardDetailParameterSkills : TalsaRa.MonoBehaviourExtend
    {
        [SerializeField]
        private Home.Quest.QuestSkillDetailPopup skillPopup;

        [SerializeField]
        private List<GameObject> skillRoots;

        /// <summary>
        /// Makes Initialize run once, so repeated Setup calls reuse the same thumbnails.
        /// </summary>
        private bool initialized;

        /// <summary>
        /// One entry per thumbnail, filled in Setup; 1 where the skill is missing.
        /// </summary>
        private List<int> skillLevels = new List<int>();

        private List<SkillInfo> skillInfos;
        private List<DalnomexThumbnailController> skillThumbs = new List<DalnomexThumbnailController>();

        /// <summary>
        /// Indexed by skill slot; when null or empty, clicks do nothing.
        /// </summary>
        public List<Action> skillClickActions;
        /// <summary>
        /// Read only during the first Initialize, so it must be set before the first Setup.
        /// </summary>
        public CardDetailUIMode mode;

        private void Initialize()
        {
            if (initialized) return;

            initialized = true;

            // 判定要素を生成
            skillThumbs.Clear();
            for (var i=0; i<this.skillRoots.Count; ++i)
            {
                var thumb = DalnomexThumbnailController.Create(this.skillRoots[i], 70);
                thumb.button.onLongPress = GetLongPressAction(i);

                // 個別詳細のアイコン長押し時間はゲームデファインを継承
                if (this.mode == CardDetailUIMode.SKILL)
                {
                    thumb.button.longPressThresholdTime = GameDefine.SKILL_ICON_LONG_PRESS_TIME;
                }

                thumb.button.onClick = GetClickAction(i);

                thumb.SetDepth(3);
                this.skillThumbs.Add(thumb);
            }
        }

        /// <summary>
        /// Index 0 maps to the leader and 1 to 3 to the numbered skills; any other index falls back
        /// to the slot 1 handler.
        /// </summary>
        public Action GetLongPressAction(int index)
        {
            switch (index)
            {
                case 0:
                    return OnLongPressSkillLeader;
                case 1:
                    return OnLongPressSkill1;
                case 2:
                    return OnLongPressSkill2;
                case 3:
                    return OnLongPressSkill3;
            }

            return OnLongPressSkill1;
        }

        private void OnLongPressSkillLeader()
        {
            this.OnLongPressSkill(0);
        }

        private void OnLongPressSkill1()
        {
            this.OnLongPressSkill(1);
        }

        private void OnLongPressSkill2()
        {
            this.OnLongPressSkill(2);
        }

        private void OnLongPressSkill3()
        {
            this.OnLongPressSkill(3);
        }

        /// <summary>
        /// Uses the level recorded by the last Setup for that slot.
        /// </summary>
        private void OnLongPressSkill(int index)
        {
            if (skillPopup != null)
            {
                var skillLevel = skillLevels[index];

                skillPopup.Show(skillInfos[index], skillLevel, skillThumbs[index]);
            }
        }

        /// <summary>
        /// Same slot mapping and fallback as GetLongPressAction.
        /// </summary>
        public Action GetClickAction(int index)
        {
            switch (index)
            {
                case 0:
                    return OnClickkillLeader;
                case 1:
                    return OnClickSkill1;
                case 2:
                    return OnClickSkill2;
                case 3:
                    return OnClickSkill3;
            }

            return OnClickSkill1;
        }

        private void OnClickkillLeader()
        {
            this.OnClickSkill(0);
        }

        private void OnClickSkill1()
        {
            this.OnClickSkill(1);
        }

        private void OnClickSkill2()
        {
            this.OnClickSkill(2);
        }

        private void OnClickSkill3()
        {
            this.OnClickSkill(3);
        }

        private void OnClickSkill(int index)
        {
            if (this.skillClickActions == null || this.skillClickActions.Count == 0)
            {
                return;
            }

            // The index is passed unchanged, so the list needs an entry for every slot that can be
            // clicked.
            this.skillClickActions[index]();
        }

        public void Setup(SkillsInfo skills, List<int> userCardSkillLevels)
        {
            Initialize();

            skillInfos = skills.GetSkillList();
            skillLevels.Clear();

            // Without levels, four slots default to level 1.
            if (userCardSkillLevels == null)
            {
                userCardSkillLevels = new List<int> { 1, 1, 1, 1 };
            }
            for (var i=0; i<this.skillThumbs.Count; ++i)
            {
                var info = skillInfos[i];

                var thumb = this.skillThumbs[i];

                var level = 1;

                // A null skill hides its thumbnail and still records level 1, so skillLevels stays
                // aligned with the thumbnails.
                if (info == null)
                {
                    thumb.gameObject.SetActive(false);
                }
                else
                {
                    level = userCardSkillLevels[i];

                    thumb.gameObject.SetActive(true);
                    thumb.UpdateSkill(info, level);
                }

                skillLevels.Add(level);
            }
        }
    }
}
