/*
 * Fills the ability reset confirmation with the ability as it is now, the count of reset items
 * before and after using one, and either a confirm or a warning message. SetInfo reports a
 * shortage to its caller through onShortage.
 */
using System;
using TalsaRa;
using Network;
using UnityEngine;

namespace Home
{
    public class AbilityResetContent : MonoBehaviourExtend
    {
        [SerializeField]
        private AbilityEnhanceWindowDetailObject _abilityDetail;
        [SerializeField]
        private UILabel _mainLabel;
        [SerializeField]
        private UILabel _warningLabel;
        [SerializeField]
        private UILabel _confirmLabel;

        [SerializeField]
        private UILabel _beforeItemLabel;
        [SerializeField]
        private UILabel _afterItemLabel;
        
        public static AbilityResetContent Create(GameObject parent)
        {
            var obj = Instantiate(Resources.Load<AbilityResetContent>("Prefabs/Window/AbilityResetContent"));
            obj.MoveParentWithLocalTransform(parent);
            obj.SetLayer(parent.layer);
            return obj;
        }

        public AbilityResetContent SetInfo(UserAbilityInfo abilityInfo, System.Action onShortage)
        {
            _abilityDetail.SetCurrentView(abilityInfo);
            var itemInfo = DalnomexDataManager.GetUser().GetUserItem(GameDefine.ABILITY_RESET_ITEM_ID);
            // A missing item entry counts as zero held.
            int has = itemInfo == null ? 0 : itemInfo.quantity;
            int need = 1;
            _mainLabel.text = Localize.Get("ability.reset.window.message.1");
            _beforeItemLabel.text = has.ToString();
            // The after count is not clamped: holding 0 shows -1 in the danger color, and holding
            // 3 shows 2 in white.
            _afterItemLabel.text = (has - need).ToString();

            _afterItemLabel.color = has < need ? DalnomexLabelColor.COLOR_DANGER_PINK1 : new Color32(255, 255, 255, 255);

            // Exactly one of the warning and confirm labels is enabled.
            _warningLabel.enabled = has < need;
            _confirmLabel.enabled = has >= need;
            if (has < need && onShortage != null)
            {
                onShortage();
            }

            return this;
        }
    }
}
