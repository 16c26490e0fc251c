/*
 * Builds a scrollable reward list. Create instantiates the content prefab under a parent and
 * copies the parent's layer. SetupList then anchors the list panel, sizes the list rects from the
 * panel clip region, fills a pool of eight real cells and one virtual cell per reward, and
 * initializes the list area. Each real cell redraws itself from a StoryRewardVirtualCell in
 * UpdateCellView, rebuilding one reward item and setting its own height.
 */
using System.Collections.Generic;
using TalsaRa;
using UnityEngine;

namespace Home
{
    
    public class StoryRewardContent : IntimacyListContent
    {
        protected const int LIST_TOP_MARGIN = -15;
        protected const int LIST_MESSAGE_BOTTOM_MARGIN = 0;
        /// <summary>
        /// Size of the real cell pool, created on every SetupList call whatever the reward count.
        /// </summary>
        protected const int CELL_COUNT = 8;

        [SerializeField] private StoryRewardRealCell _rewardPrefab = null;
        [SerializeField] private UISprite _scrlBg = null;

        private UIPanel _listPanel;
        /// <summary>
        /// Adds the UIPanel to the list area on first access; ResizeListArea reads the backing
        /// field directly, so this getter must have run first, as SetupList ensures.
        /// </summary>
        public UIPanel listPanel
        {
            get
            {
                if (_listPanel == null)
                {
                    _listPanel = _listArea.gameObject.WeakAddComponent<UIPanel>();
                }
                return _listPanel;
            }
        }
        
        public static StoryRewardContent Create(GameObject parent)
        {
            StoryRewardContent Instance = Object.Instantiate(Resources.Load<StoryRewardContent>("Prefabs/Window/StoryReward/StoryRewardContent"));
            
            Instance.MoveParentWithLocalTransform(parent);
            Instance.SetLayer(parent.layer);
            return Instance;
        }

        /// <summary>報酬リストの設定</summary>
        /// <param name="rewards">報酬リスト</param>
        public void SetupList(List<Dalnomex.Api.RewardDto> rewards)
        {
            // Anchors are applied and refreshed before ResizeListArea reads the panel clip region.
            listPanel.topAnchor.absolute = LIST_TOP_MARGIN;
            listPanel.bottomAnchor.absolute = LIST_MESSAGE_BOTTOM_MARGIN;
            listPanel.ResetAndUpdateAnchors();

            ResizeListArea();

            _scrlBg.gameObject.SetActive(true);

            // セルの生成
            _listArea.ListClear();
            _listArea.ScrollEnable = false;
            _startIndex = -1;
            for (int i = 0; i < CELL_COUNT; ++i)
            {
                var cell = StoryRewardRealCell.Create(_rewardPrefab);
                _listArea.CellAdd(cell);
            }

            // 仮想セル
            _virtualRewards = new List<TalsaRa.ListVirtualCellBase>();
            // One virtual cell per reward, indexed by position; an empty list still leaves the
            // eight real cells in place.
            for (int i = 0; i < rewards.Count; ++i)
            {
                _virtualRewards.Add(new StoryRewardVirtualCell(i, rewards[i]));
            }

            _listArea.SetVirtualCellList(_virtualRewards);
            _listArea.SortUpdate();
            _listArea.SetInitialize();
        }

        /// <summary>
        /// リストエリアサイズ変更
        /// </summary>
        protected void ResizeListArea()
        {
            // 矩形エリアの左上から最初のスクロールセルを配置していく
            Vector2 left_top = new Vector2( _listPanel.baseClipRegion.x, _listPanel.baseClipRegion.y);
            Vector2 size = new Vector2(_listPanel.baseClipRegion.z, _listPanel.baseClipRegion.w);

            // Clip region x and y are offsets and z, w the size, so a region of (0, 0, 480, 600)
            // gives a rect from (-240, -300) sized 480 by 600.
            Rect rect = new Rect( -size.x / 2 + left_top.x,
                                  -size.y / 2 + left_top.y,
                                  size.x, size.y);
            _listArea.DragRect = rect;
            _listArea.ViewRect = rect;
        }

    }
    
    public class StoryRewardRealCell : IntimacyRewardRealCell
    {
        public static StoryRewardRealCell Create(StoryRewardRealCell prefab)
        {
            StoryRewardRealCell ins = Object.Instantiate(prefab);

            return ins;
        }
        
        protected override void UpdateCellView(TalsaRa.ListVirtualCellBase newCellData)
        {
            var castData = newCellData as StoryRewardVirtualCell;
            // Data of any other type is ignored and the previous view stays.
            if (castData == null)
            {
                return;
            }
            // 再生成
            for (int i = 0; i < items.Count; ++i)
            {
                // Old items are destroyed at once so they are gone before the new item is built in
                // the same call.
                DestroyImmediate(items[i].gameObject);
                items[i] = null;
            }
            items.Clear();

            int offset = StoryRewardVirtualCell.ITEM_POS_Y;
            IntimacyRewardItem item = _CreateCell();
            item.SetupCellParam(Network.RewardHelper.GetRewardInfoList(castData.reward)[0]);
            item.SetVerticalAnchor(transform, offset);
            items.Add(item);

            // Height is padding, a 70 unit item and padding again: 8 + 70 + 8 = 86.
            offset += 70;
            offset += StoryRewardVirtualCell.ITEM_POS_Y;

            _base.height = offset;
        }
    }

    public class StoryRewardVirtualCell : IntimacyRewardVirtualCell
    {
        public const int ITEM_POS_Y = 8;

        public StoryRewardVirtualCell(int idx , Dalnomex.Api.RewardDto rewardInfo)
        {
            Index = idx;
            reward = rewardInfo;

            const int AFTER_KIZUNA_REWARD_CELL_HEIGHT = 86;
            // Virtual size is 480 by 97, that is 86 plus 11.
            _cellSize = new Vector2(480f, AFTER_KIZUNA_REWARD_CELL_HEIGHT  + 11);
        }

        public Dalnomex.Api.RewardDto reward { get; protected set; }
    }
}
