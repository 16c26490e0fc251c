/*
 * Displays one row of a gacha prize list from its virtual cell data: the item name, the remaining
 * and total counts, and a picture. UpdateCellView ignores data of any other cell type. The picture
 * comes either from a texture loaded by resource ID or from a thumbnail controller built under the
 * icon object, and the two are swapped by toggling their objects.
 */
using System;
using Dalnomex.Api;
using UnityEngine;

namespace Home
{
    public class GachaItemRewardListRealCell : TalsaRa.ListRealCellBase
    {
        [SerializeField]
        private GameObject _icon;
        [SerializeField]
        private TextureAssetLoader _textureLoader;
        [SerializeField]
        private UILabel _nameLabel;
        [SerializeField]
        private UILabel _currentLabel;
        [SerializeField]
        private UILabel _totalLabel;

        /// <summary>
        /// Created on first need and kept, so a reused cell only updates the reward instead of
        /// building another thumbnail.
        /// </summary>
        private DalnomexThumbnailController _thumb;

        public static GachaItemRewardListRealCell Create(GachaItemRewardListRealCell prefab)
        {
            // Instantiates a bare copy of the prefab; no parent is set here, so the caller places
            // it.
            return UnityEngine.Object.Instantiate(prefab);
        }

        protected override void UpdateCellView(TalsaRa.ListVirtualCellBase newCellData)
        {
            var cellData = newCellData as GachaItemRewardListVirtualCell;
            if (cellData == null)
            {
                return;
            }
            _nameLabel.text = cellData.ItemName;

            _currentLabel.text = cellData.CurrentNum.ToString();
            _totalLabel.text = cellData.TotalNum.ToString();

            // A sold-out prize, with zero remaining, is shown in pink.
            if (cellData.CurrentNum == 0)
            {
                _currentLabel.color = DalnomexLabelColor.COLOR_DANGER_PINK1;
            }
            else
            {
                _currentLabel.color = Color.white;
            }

            // サムネイル
            if (cellData.UseResourceId)
            {
                _icon.SetActive(false);
                _textureLoader.gameObject.SetActive(true);
                _textureLoader.LoadAsset(cellData.ResourceId);
            }
            else
            {
                _icon.SetActive(true);
                _textureLoader.gameObject.SetActive(false);

                if (_thumb == null) {
                    _thumb = DalnomexThumbnailController.Create(_icon, DalnomexThumbnailController.ThumbSize.SIZE_S);
                    _thumb.SetDepth(3);
                }
                _thumb.UpdateReward(cellData.Reward);
            }
        }
    }
}
