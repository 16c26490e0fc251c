/*
 * Wraps AbilityManagementContent in a common medium window and forwards each setter to it,
 * returning the window so calls can be chained.
 */
using TalsaRa;
using Network;
using System;
using UnityEngine;

namespace Home
{
    public class AbilityManagementWindow : DalnomexCommonWindowBase
    {
        private AbilityManagementContent _content;

        public static AbilityManagementWindow Create(GameObject parent)
        {
            return Create<AbilityManagementWindow>(parent);
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            SetWindowSize<AbilityManagementWindow>(WindowSize.SIZE_M, 560).SetTitle<AbilityManagementWindow>(Localize.Get("ability.management.window.title"));
            // The content is created here, so every setter below relies on OnAwake having run.
            _content = AbilityManagementContent.Create(gameObject);
        }

        public AbilityManagementWindow SetAbility(UserAbilityInfo abilityInfo, UserCharacterInfo characterInfo, int selectedIndex)
        {
            _content.SetAbility(abilityInfo, characterInfo, selectedIndex);
            return this;
        }

        /// <summary>
        /// The enabled state is applied before the action; a disabled button keeps its action but
        /// has its collider off.
        /// </summary>
        public AbilityManagementWindow SetSellButton(System.Action action, bool enabled)
        {
            _content.SetActiveSellButton(enabled);
            _content.SetSellButton(action);
            return this;
        }

        public AbilityManagementWindow SetEnhanceButton(System.Action action, bool enabled)
        {
            _content.SetActiveEnhanceButton(enabled);
            _content.SetEnhanceButton(action);
            return this;
        }

        public AbilityManagementWindow SetOnSetEndAction(System.Action<bool> action)
        {
            _content.OnSetEnd = action;
            return this;
        }

        /// <summary>
        /// Reuses the sell button, so after calling both this and SetSellButton, whichever came
        /// last is in effect.
        /// </summary>
        public AbilityManagementWindow SetChangeButton(System.Action action)
        {
            _content.SetChangeButton(action);
            return this;
        }
    }
}
