/*
 * Offers two pairs of check buttons for the ability recommendation: a priority pair (power or
 * weapon) and a target pair (all or selected deck). Start sets each pair from the saved local
 * setting, and each tap handler keeps exactly one button of its pair checked. GetRecommendType
 * reads the checked state back as two flags.
 */
using TalsaRa;
using DG.Tweening;
using Network;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Home
{
    public class AbilityRecommendContent : MonoBehaviourExtend
    {
        [SerializeField]
        private CheckButtonBase powerButton;
        [SerializeField]
        private CheckButtonBase weaponButton;
        [SerializeField]
        private CheckButtonBase allButton;
        [SerializeField]
        private CheckButtonBase selectDeckButton;

        private List<CheckButtonBase> priorityButtons;
        private List<CheckButtonBase> targetButtons;

        private void Start()
        {
            priorityButtons = new List<CheckButtonBase> { powerButton, weaponButton };
            targetButtons = new List<CheckButtonBase> { allButton, selectDeckButton };

            var setting = DalnomexDataManager.GetLocalSetting();
            priorityButtons.ForEach(b =>
            {
                // A true saved flag checks the first button of the pair, and false checks the
                // second.
                b.SetStatus(b == (setting.abilityRecommendPriority ? powerButton : weaponButton));
                b.callback = OnTapPriorityButton;
            });
            targetButtons.ForEach(b =>
            {
                b.SetStatus(b == (setting.abilityRecommendTarget ? allButton : selectDeckButton));
                b.callback = OnTapTargetButton;
            });
        }

        // 処理対象 上段
        public void OnTapPriorityButton(CheckButtonBase button, bool active)
        {
            // The tapped button is checked and its collider turned off, so tapping it again cannot
            // clear the choice. The other button is unchecked and made tappable.
            priorityButtons.ForEach(b =>
            {
                b.SetStatus(b == button);
                b.checkButton.enabledCollider = b != button;
            });
        }
        // 処理対象 下段
        public void OnTapTargetButton(CheckButtonBase button, bool active)
        {
            targetButtons.ForEach(b =>
            {
                b.SetStatus(b == button);
                b.checkButton.enabledCollider = b != button;
            });
        }

        public static AbilityRecommendContent Create(GameObject parent)
        {
            var obj = Instantiate(Resources.Load<AbilityRecommendContent>("Prefabs/Window/AbilityRecommend/AbilityRecommendContent"));
            obj.MoveParentWithLocalTransform(parent);
            obj.SetLayer(parent.layer);
            return obj;
        }

        /// <summary>
        /// Item1 is true when power priority is checked and Item2 when all targets is checked; the
        /// local setting is not written back here.
        /// </summary>
        public Tuple<bool, bool> GetRecommendType()
        {
            bool priority = powerButton.active;
            bool all = allButton.active;
            return new Tuple<bool, bool>(priority, all);
        }
    }
}
