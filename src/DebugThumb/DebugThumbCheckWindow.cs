/*
 * Fills a scrolling debug list with one entry per master card, per master item, or per ability
 * combination. Each entry wraps a RewardDto that holds a single reward. OpenWindow instantiates
 * the prefab, puts it inside a common window and shows cards first. The category buttons call
 * _Initialize, which rebuilds five real cells and then feeds the list virtual cells built from
 * that category's data. Each category's data is built on first use and cached in
 * _debugThumbTypeDict for the life of the window, so switching back reuses the same list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TalsaRa;
using Network;
using UnityEngine;
using UnityEngine.Assertions;

namespace DebugThumb
{
    /// <summary>
    /// Meant to be created through OpenWindow, which sets _window; Close relies on that field.
    /// </summary>
    public class DebugThumbCheckWindow : MonoBehaviourExtend
    {
        enum ThumbType
        {
            CARD,
            ABILITY,
            ITEM
        }

        [SerializeField]
        ListDragArea _listDragArea;
        [SerializeField]
        DalnomexButtonBase _cardButton;

        [SerializeField]
        DalnomexButtonBase _itemButton;
        
        [SerializeField]
        DalnomexButtonBase _abilityButton;
        
        /// <summary>
        /// Both paths are relative to a Resources folder and are loaded with Resources.Load.
        /// </summary>
        static string _PREFAB_WINDOW_PATH = "Debug/DebugThumbCheckWindow";
        static string _PREFAB_MODULE_PATH = "Debug/DebugThumbCheckModule";

        DalnomexCommonWindowBase _window;

        /// <summary>
        /// Replaced with a new list on every category switch.
        /// </summary>
        List<DebugThumbCheckVirtualCell> _cells;

        /// <summary>
        /// Holds the category data once built; entries are only added, never rebuilt, while the
        /// window lives.
        /// </summary>
        Dictionary<ThumbType, List<DebugThumbInfo>> _debugThumbTypeDict;

        ThumbType _currentThumbType;

        /// <summary>
        /// Awake runs inside Instantiate in OpenWindow, so the cache and the button handlers exist
        /// before the first _Initialize call.
        /// </summary>
        void Awake()
        {
            _debugThumbTypeDict = new Dictionary<ThumbType, List<DebugThumbInfo>>();

            // Assigning replaces any handler already on the button rather than adding another.
            _cardButton.onClick = OnClickCardCategory;
            _itemButton.onClick = OnClickItemCategory;
            _abilityButton.onClick = OnClickAbilityCategory;
        }

        void OnClickCardCategory()
        {
            _Initialize(ThumbType.CARD);
        }

        void OnClickItemCategory()
        {
            _Initialize(ThumbType.ITEM);
        }

        void OnClickAbilityCategory()
        {
            _Initialize(ThumbType.ABILITY);
        }
        
        public static void OpenWindow(GameObject parent)
        {
            var window = Instantiate(Resources.Load<DebugThumbCheckWindow>(_PREFAB_WINDOW_PATH));
            window._window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
            // Places the content under the common window's base sprite and copies that sprite's
            // layer, so it renders on the same layer as the window.
            window.AddChildWithLocalTransform(window.gameObject, window._window.baseSprite.gameObject);
            window.SetLayer(window._window.baseSprite.gameObject.layer);
            window._Initialize(ThumbType.CARD);

            // Closing uses this class's Close, which also destroys the content object.
            window._window
                .SetTitle("DebugThumbCheckWindow")
                .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_L, 750)
                .SetContentsAnchor(window.gameObject)
                .AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, window.Close)
                .Open();

        }
        void _Initialize(ThumbType thumbType)
        {
            _currentThumbType = thumbType;
            _ModuleSetup();
        }

        List<DebugThumbInfo> _GenerateCardRewardData()
        {
            return _GenerateCardRewardByMaster();
        }

        List<DebugThumbInfo> _GenerateItemRewardData()
        {
            return _GenerateItemRewardByMaster();
        }

        List<DebugThumbInfo> _GenerateAbilityRewardData()
        {
            return _GenerateAbilityRewardByMaster();
        }

        /// <summary>
        /// Destroying the object also discards the cached category lists.
        /// </summary>
        void Close()
        {
            _window.Close();
            Destroy(gameObject);
        }

        void _ModuleSetup()
        {
            _InitRealCell();
            _SetModules();
        }

        /// <summary>
        /// Builds fresh data on every call; caching happens only in _SetModules.
        /// </summary>
        List<DebugThumbInfo> GetThumbTypeInfo(ThumbType thumbCategory)
        {
            switch (thumbCategory)
            {
                case ThumbType.CARD:
                    return _GenerateCardRewardData();

                case ThumbType.ITEM:
                    return _GenerateItemRewardData();

                case ThumbType.ABILITY:
                    return _GenerateAbilityRewardData();
            }

            // Reached only for a value outside the three defined members, which falls back to
            // cards.
            return _GenerateCardRewardData();
        }

        /// <summary>
        /// Runs on each category switch, so the list is cleared first and five new prefab cells are
        /// created each time.
        /// </summary>
        void _InitRealCell()
        {
            _listDragArea.ListClear();
            const int CELLS_ONE_ROW = 5;
            for (int i = 0; i < CELLS_ONE_ROW; i++)
            {
                var cell = _CreateDebugThumbCheckModule();
                _listDragArea.CellAdd(cell);
            }
        }
        void _SetModules()
        {
            List<DebugThumbInfo> thumbInfos;
            // On a cache miss the data is built and stored under the current category, so later
            // visits skip the master scan.
            if (!_debugThumbTypeDict.TryGetValue(_currentThumbType, out thumbInfos))
            {
                thumbInfos = GetThumbTypeInfo(_currentThumbType);
                _debugThumbTypeDict.Add(_currentThumbType, thumbInfos);
            }
            
            _cells = new List<DebugThumbCheckVirtualCell>();

            for (int i = 0; i < thumbInfos.Count; i++)
            {
                // Each virtual cell gets its position in the data list as its index, from 0 to
                // Count - 1.
                var cell = new DebugThumbCheckVirtualCell(i, thumbInfos[i]);
                _cells.Add(cell);
            }


            // The copy is needed because List<DebugThumbCheckVirtualCell> cannot be passed as
            // List<ListVirtualCellBase>; List<T> is not covariant.
            var convert = new List<ListVirtualCellBase>();
            foreach (DebugThumbCheckVirtualCell cell in _cells)
            {
                convert.Add(cell);
            }
            _listDragArea.SetVirtualCellList(convert);
            _listDragArea.SortUpdate();
            _listDragArea.SetInitialize();
        }

        DebugThumbCheckRealCell _CreateDebugThumbCheckModule()
        {
            return Instantiate(Resources.Load<DebugThumbCheckRealCell>(_PREFAB_MODULE_PATH));
        }

        List<DebugThumbInfo> _GenerateCardRewardByMaster()
        {
            ReadOnlyCollection<CardInfo> masterCards = DalnomexDataManager.GetMaster().cards;
            // Capacity is preset because there is exactly one entry per master card.
            List<DebugThumbInfo> debugThumbInfo = new List<DebugThumbInfo>(masterCards.Count);

            foreach (CardInfo card in masterCards)
            {
                Dalnomex.Api.RewardDto rewardDto = new Dalnomex.Api.RewardDto();
                rewardDto.normal = new Dalnomex.Api.RewardNormalResponseData();
                // The card slot is a one-element array holding level 1, probability 1 and quantity
                // 1.
                rewardDto.normal.card = new Dalnomex.Api.RewardNormalCardResponseData[1];
                rewardDto.normal.card[0] = new Dalnomex.Api.RewardNormalCardResponseData();
                rewardDto.normal.card[0].card_id = card.cardId;
                rewardDto.normal.card[0].level = 1;
                rewardDto.normal.card[0].probability = 1.0f;
                rewardDto.normal.card[0].quantity = 1;

                DebugThumbInfo thumbInfo = new DebugThumbInfo(rewardDto, card.cardId);
                debugThumbInfo.Add(thumbInfo);
            }


            return debugThumbInfo;
        }

        List<DebugThumbInfo> _GenerateItemRewardByMaster()
        {
            List<ItemInfo> masterItems = DalnomexDataManager.GetMaster().GetItemInfoList();
            List<DebugThumbInfo> debugThumbInfo = new List<DebugThumbInfo>(masterItems.Count);

            foreach (ItemInfo item in masterItems)
            {
                Dalnomex.Api.RewardDto rewardDto = new Dalnomex.Api.RewardDto();
                rewardDto.normal = new Dalnomex.Api.RewardNormalResponseData();
                rewardDto.normal.item = new Dalnomex.Api.RewardNormalItemResponseData[1];
                rewardDto.normal.item[0] = new Dalnomex.Api.RewardNormalItemResponseData();
                // Only item_id is set; the other fields keep their defaults.
                rewardDto.normal.item[0].item_id = item.itemId;
              
                DebugThumbInfo thumbInfo = new DebugThumbInfo(rewardDto, item.itemId);
                debugThumbInfo.Add(thumbInfo);
            }


            return debugThumbInfo;
        }

        List<DebugThumbInfo> _GenerateAbilityRewardByMaster()
        {
            // There is no preset capacity: the count is the product of the three enum sizes. For
            // example, 3 effect types, 4 rarities and 2 weapon types give 24 entries.
            var debugThumbInfo = new List<DebugThumbInfo>();

            foreach ( GameEnum.AbilityEffectType abilityEffectType in System.Enum.GetValues(typeof(GameEnum.AbilityEffectType)) )
            {
                foreach (GameEnum.AbilityRarity rarity in System.Enum.GetValues(typeof(GameEnum.AbilityRarity)))
                {
                    foreach (GameEnum.WeaponType weaponType in System.Enum.GetValues(typeof(GameEnum.WeaponType)))
                    {
                        Dalnomex.Api.RewardDto rewardDto = new Dalnomex.Api.RewardDto();
                        rewardDto.normal = new Dalnomex.Api.RewardNormalResponseData();

                        rewardDto.normal.ability = new Dalnomex.Api.RewardNormalAbilityResponseData[1];
                        rewardDto.normal.ability[0] = new Dalnomex.Api.RewardNormalAbilityResponseData();
                        rewardDto.normal.ability[0].effect_type = abilityEffectType;
                        rewardDto.normal.ability[0].rarity = rarity;
                        rewardDto.normal.ability[0].weapon_type = weaponType;

                        // Ability entries carry an empty ID; only their effect type, rarity and
                        // weapon type tell them apart.
                        DebugThumbInfo thumbInfo = new DebugThumbInfo(rewardDto, string.Empty);
                        debugThumbInfo.Add(thumbInfo);
                    }
                }
            }

            return debugThumbInfo;
        }
    }

    /// <summary>
    /// The properties have private setters, so a value is fixed once constructed.
    /// </summary>
    public struct DebugThumbInfo
    {
        public DebugThumbInfo(Dalnomex.Api.RewardDto reward, string id)
        {
            Reward = reward;
            ID = id;
        }

        public Dalnomex.Api.RewardDto Reward { get; private set; }
        public string ID { get; private set; }
    }

}
