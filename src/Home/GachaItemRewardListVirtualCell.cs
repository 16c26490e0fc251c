/*
 * Data for one prize row: display name, whether a resource ID is given, total and remaining
 * counts, and the reward itself.
 */
using Network;
using Dalnomex.Api;

namespace Home
{
    public class GachaItemRewardListVirtualCell : TalsaRa.ListVirtualCellBase
    {
        public string ItemName { get; private set; }
        public bool UseResourceId { get; private set; }
        public int TotalNum { get; private set; }
        public int CurrentNum { get; private set; }
        public string ResourceId { get; private set; }
        public RewardDto Reward { get; private set; }

        public GachaItemRewardListVirtualCell(int idx, GachaAdditionalBoxPrizeInfo info, int getNum)
        {
            Index = idx;
            // An explicit prize text wins; otherwise the name of the first normal reward is used.
            ItemName = !string.IsNullOrEmpty(info.text) ? info.text : RewardHelper.FindRewardNameByFirst(info.reward.normal);
            UseResourceId = !string.IsNullOrEmpty(info.resourceId);
            TotalNum = info.quantity;
            // Remaining is the total minus the times already won; for example, a quantity of 10
            // with 3 wins gives 7.
            CurrentNum = TotalNum - getNum;
            ResourceId = info.resourceId;
            Reward = info.reward;
        }
    }
}
