/*
 * Shows one item's icon and the user's owned quantity as x followed by the count.
 */
using TalsaRa;
using Network;
using UnityEngine;

namespace Home.EndContent
{
    public class EndContentMapStageItem : MonoBehaviourExtend 
    {
        [SerializeField] private TextureAssetLoader _iconTex;
        [SerializeField] private UILabel _quantityText;

        public void Setup(ItemInfo item)
        {
            UserItemInfo userItem = DalnomexDataManager.GetUser().GetUserItem(item.itemId);
            // An item the user has no record of shows x0.
            int count = (userItem != null) ? userItem.quantity : 0;

            _iconTex.LoadAsset("img_item_" + item.itemId);
            _quantityText.text = string.Format("x{0}", count);
        }
    }
}
