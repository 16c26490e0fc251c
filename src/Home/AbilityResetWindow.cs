/*
 * A large window for resetting an ability. The content is built in OnAwake, and SetAbility hands
 * it ButtonDisable to run when the reset item is short.
 */
using TalsaRa;
using Network;
using UnityEngine;

namespace Home
{
    public class AbilityResetWindow : DalnomexCommonWindowBase
    {
        private AbilityResetContent _content;

        public static AbilityResetWindow Create(GameObject parent)
        {
            return Create<AbilityResetWindow>(parent);
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            SetWindowSize<AbilityResetWindow>(WindowSize.SIZE_L).SetTitle<AbilityResetWindow>(Localize.Get("ability.reset.window.title"));
            _bottomBorder.gameObject.SetActive(true);
            _content = AbilityResetContent.Create(gameObject);
        }

        public AbilityResetWindow SetAbility(UserAbilityInfo abilityInfo)
        {
            _content.SetInfo(abilityInfo, ButtonDisable);
            return this;
        }

        private void ButtonDisable()
        {
            // Acts only when exactly two buttons exist at that moment, so buttons must be added
            // before SetAbility. The first button stays enabled, and the second is disabled and
            // dimmed to 0.5.
            if (ButtonList != null && ButtonList.Count == 2)
            {
                ButtonList[0].Enabled();
                ButtonList[1].Disable();
                ButtonList[1].widget.alpha = 0.5f;
            }
        }
    }
}
