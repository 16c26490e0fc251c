/*
 * One reusable row of the gift-history list. Each time the list binds a virtual cell to it, the
 * row takes that entry's history info. It then redraws the thumbnail, the first reward's name and
 * quantity, the description and the creation date.
 */
using UnityEngine;
using TalsaRa;
using Network;

namespace Home.GiftBox
{
    public class GiftHistoryListRealCell : GiftListRealCellBase
    {
        [SerializeField] private UIWidget _thumbWiget;
        [SerializeField] private UILabel itemNameTxt;
        [SerializeField] private UILabel itemDetailTxt;
        [SerializeField] private UILabel itemReceivedDayTxt;

        private GiftHistoryInfo _giftHistoryInfo;

        private DalnomexThumbnailController thumbController;

        void Awake()
        {
            // Thumbnail controller created once per cell instance and reused across rebinds.
            thumbController = DalnomexThumbnailController
                .Create(_thumbWiget.gameObject, DalnomexThumbnailController.ThumbSize.SIZE_M);
            thumbController.ActiveBackground(true);
            thumbController.SetDepth(3);
        }

        protected override void UpdateCellView(ListVirtualCellBase newCellData)
        {
            // Expects a GiftHistoryListVirtualCell; the cast yields null for any other type.
            var realCell = newCellData as GiftHistoryListVirtualCell;
            this._giftHistoryInfo = realCell.giftHistoryInfo;
            BuildView();
        }

        private void BuildView()
        {
            // With no history info nothing is redrawn, so the row keeps whatever it showed before.
            if(_giftHistoryInfo == null)
                return;

            thumbController.UpdateReward(_giftHistoryInfo.rewards);
            thumbController.UpdateRewardExpand(_giftHistoryInfo.rewards);

            var gift = _giftHistoryInfo.rewards;
            // Only the first normal reward's name and quantity appear in the label.
            string name = RewardHelper.FindRewardNameByFirst(gift.normal);
            int quantity = RewardHelper.FindRewardQuantityByFirst(gift.normal);

            itemNameTxt.text = Localize.Get("giftbox.item_name_format", name, quantity);
            itemDetailTxt.text = _giftHistoryInfo.description;
            // The creation time is formatted with the base class's expiry-date formatter.
            itemReceivedDayTxt.text = string.Format(Localize.Get("giftbox.history_window.opend.message"),
                ConvertItemReceiveExpireDayToString(_giftHistoryInfo.time.create));
        }
    }
}
