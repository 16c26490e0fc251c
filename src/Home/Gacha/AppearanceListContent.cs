/*
 * Builds the scrollable gacha appearance-rate list by stacking ItemGroupCell boxes top to bottom
 * inside a container. Card groups come first, from RARE4 down to RARE1, then an item group and an
 * ability group. A running offset, _contentTop, places each box and then grows by that box's
 * height. The final total sizes the content widget, so the scroll view knows how far it can
 * scroll.
 */
using UnityEngine;

namespace Home.Gacha
{
    /// <summary>
    /// 筐体登場割合のコンテンツ
    /// </summary>
    public class AppearanceListContent : TalsaRa.MonoBehaviourExtend
    {
        /// <summary>
        /// Layout values in UI units. Each group is preceded by CELL_TOP_MARGIN, and the whole list
        /// ends with CONTENT_BOTTOM_MARGIN.
        /// </summary>
        private const int CONTENT_WIDTH = 524;
        private const int CELL_TOP_MARGIN = 10;
        private const int CONTENT_BOTTOM_MARGIN = 10;

        [SerializeField]
         private ItemGroupCell _itemGroupPrefab;
        [SerializeField]
        private UIPanel _scrlPanel;
        [SerializeField]
        private GameObject _container;
        [SerializeField]
        private UIWidget _cWidget;
        [SerializeField]
        private UIScrollView _scrlView;

        private int _contentTop;
        private Network.GachaAppearanceRateInfo _rateInfo;

        public void SetupGachaRewardList(Network.GachaAppearanceRateInfo rateInfo)
        {
            // Reset so that a repeat call starts placing boxes from the top.
            _contentTop = 0;
            _rateInfo = rateInfo;

            // カード
            if (_rateInfo.cardList.Count > 0)
            {
                _AddCardGroup(GameEnum.GachaRewardType.RARE4);
                _AddCardGroup(GameEnum.GachaRewardType.RARE3);
                _AddCardGroup(GameEnum.GachaRewardType.RARE2);
                _AddCardGroup(GameEnum.GachaRewardType.RARE1);
            }

            // アイテム
            _AddItemGroup();

            // 威光
            _AddAbilityGroup();

            // Example: card groups of 192 and 148 give 10+192+10+148 = 360, plus 10 here = 370.
            _contentTop += CONTENT_BOTTOM_MARGIN;
            _cWidget.width = CONTENT_WIDTH;

            int height = Mathf.FloorToInt(_scrlView.panel.height);
            // The widget is at least as tall as the panel. With a 400-high panel and 370 of
            // content it stays 400; with 600 of content it becomes 600.
            _cWidget.height = (height <= _contentTop) ? _contentTop : height;
        }

        // カードグループ
        private void _AddCardGroup(GameEnum.GachaRewardType rarity)
        {
            Network.GachaAppearanceCardRateInfo cardRateInfo;
            // A rarity missing from cardList adds no box and no margin.
            if (_rateInfo.cardList.TryGetValue(rarity, out cardRateInfo))
            {
                _contentTop += CELL_TOP_MARGIN;

                ItemGroupCell itemGroupCell = Instantiate(_itemGroupPrefab);
                itemGroupCell.SetCardGroupInfo(rarity, cardRateInfo);
                itemGroupCell.MoveParentWithLocalTransform(_container);
                itemGroupCell.SetLayer(_container.layer);
                // Anchors the group's top _contentTop units below the container's top, after the
                // margin has been added.
                itemGroupCell.SetVerticalAnchor(_container.transform, _contentTop);

                _contentTop += itemGroupCell.BoxHeight;
            }
        }

        private void _AddItemGroup()
        {
            // The item group, like the ability group below, is skipped entirely when its list is
            // null.
            if (_rateInfo.itemList != null)
            {
                _contentTop += CELL_TOP_MARGIN;

                ItemGroupCell itemGroupCell = Instantiate(_itemGroupPrefab);
                itemGroupCell.SetItemGroupInfo(_rateInfo.itemList);
                itemGroupCell.MoveParentWithLocalTransform(_container);
                itemGroupCell.SetLayer(_container.layer);
                itemGroupCell.SetVerticalAnchor(_container.transform, _contentTop);

                _contentTop += itemGroupCell.BoxHeight;
            }
        }

        private void _AddAbilityGroup()
        {
            if (_rateInfo.abilityList !=null )
            {
                _contentTop += CELL_TOP_MARGIN;

                ItemGroupCell itemGroupCell = Instantiate(_itemGroupPrefab);
                itemGroupCell.SetAbilityGroupInfo(_rateInfo.abilityList);
                itemGroupCell.MoveParentWithLocalTransform(_container);
                itemGroupCell.SetLayer(_container.layer);
                itemGroupCell.SetVerticalAnchor(_container.transform, _contentTop);

                _contentTop += itemGroupCell.BoxHeight;
            }
        }

        public void ResetPosition()
        {
            _scrlView.ResetPosition();
        }
    }
}
