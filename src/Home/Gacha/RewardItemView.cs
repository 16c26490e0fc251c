/*
 * Fills the single-reward result view with an icon, a name and an info line for one reward, then
 * parks the view above its rest position and makes it transparent. DispItemReward then fades it in
 * while sliding it down to y 0, so one of the SetRewardInfo overloads must run before each reveal.
 * One overload reads a gacha result entry and the other reads a general RewardInfo, and both size
 * the icon to 100.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using Network;
using DG.Tweening;

namespace Home.Gacha
{
    public class RewardItemView : MonoBehaviourExtend
    {
        /// <summary>
        /// Starting y offset; the reveal moves the base from 200 to 0 over 0.3 seconds.
        /// </summary>
        private const float ANM_STARTPOS_Y = 200f;
        private const float ANM_DURATION = 0.3f;

        private const int ICON_SIZE = 100;

        [SerializeField] private UIWidget _itemBase;
        [SerializeField] private UILabel _itemName;
        [SerializeField] private UILabel _itemInfo;
        [SerializeField] private GachaRewardIcon _rewardIcon;

        /// <summary>
        /// Write-only shortcut for the base widget's alpha.
        /// </summary>
        public float Alpha {
            set {
                _itemBase.alpha = value;
            }
        }

        /// <summary>
        /// A reward type not listed here leaves the icon and labels as they were; only the position
        /// and alpha are reset.
        /// </summary>
        public void SetRewardInfo(UserGachaResultOthersInfo rInfo)
        {
            switch (rInfo.rewardItemType) {
                case GameEnum.GachaRewardItemType.ability:
                    _rewardIcon.SetupAbilityIcon(rInfo.effectType, rInfo.rarity, rInfo.weaponType, rInfo.valueType, rInfo.baseValue);
                    _rewardIcon.SetSize(ICON_SIZE);
                    _itemName.text = rInfo.abilityName;
                    _itemInfo.text = string.Empty;
                    break;
                // The name and description come from the item master data, looked up by id.
                case GameEnum.GachaRewardItemType.item:
                    ItemInfo item = DalnomexDataManager.GetMaster().GetItemInfo(rInfo.itemId);
                    _rewardIcon.SetupItemIcon(rInfo.itemId, rInfo.quantity);
                    _rewardIcon.SetSize(ICON_SIZE);
                    _itemName.text = item.name;
                    _itemInfo.text = item.description;
                    break;
                case GameEnum.GachaRewardItemType.point:
                    _rewardIcon.SetupPointIcon(rInfo.pointType, rInfo.quantity);
                    _rewardIcon.SetSize(ICON_SIZE);
                    // The localized point name is used as the title and also inside the quantity
                    // line.
                    string pointName = Localize.Get(GameEnumExtend.GetLocalizeBase(rInfo.pointType));
                    _itemName.text = pointName;
                    _itemInfo.text = Localize.Get("charatop.intimacy_item.value", pointName, rInfo.quantity);
                    break;
            }

            Vector3 pos = _itemBase.transform.localPosition;
            pos.y = ANM_STARTPOS_Y;
            _itemBase.transform.localPosition = pos;
            _itemBase.alpha = 0;
        }

        /// <summary>
        /// The icon and name come from the reward itself; the info line depends on the type and is
        /// blank for abilities and unknown types.
        /// </summary>
        public void SetRewardInfo(RewardInfo reward)
        {
            _rewardIcon.SetupRewardIcon(reward);
            _rewardIcon.SetSize(ICON_SIZE);

            _itemName.text = reward.detailInfo.name;

            switch (reward.type) {
                case GameEnum.RewardType.ABILITY:
                    _itemInfo.text = string.Empty;
                    break;
                case GameEnum.RewardType.ITEM:
                    ItemInfo item = DalnomexDataManager.GetMaster().GetItemInfo(reward.rewardId);
                    _itemInfo.text = item.description;
                    break;
                case GameEnum.RewardType.POINT:
                    string pointName = Localize.Get(GameEnumExtend.GetLocalizeBase(reward.pointType));
                    _itemInfo.text = Localize.Get("charatop.intimacy_item.value", pointName, reward.quantity);
                    break;
                default:
                    _itemInfo.text = string.Empty;
                    break;
            }

            // Reset after every fill so that each reveal starts from the same place.
            Vector3 pos = _itemBase.transform.localPosition;
            pos.y = ANM_STARTPOS_Y;
            _itemBase.transform.localPosition = pos;
            _itemBase.alpha = 0;
        }

        /// <summary>
        /// The alpha tween and the downward move run together, and the coroutine ends when both are
        /// done.
        /// </summary>
        public IEnumerator DispItemReward()
        {
            var seq = DOTween.Sequence();

            seq
            .Append(DOTween.To(() => _itemBase.alpha, (x) => _itemBase.alpha = x, 1, ANM_DURATION))
            .Join(_itemBase.transform.DOLocalMoveY(0, ANM_DURATION))
            .Play();

            yield return seq.WaitForCompletion();
        }
    }
}
