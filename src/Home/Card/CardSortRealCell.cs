/*
 * Builds the card filter and sort panel. Create instantiates the prefab, and Setup fills it from a
 * CardSortParameter. Setup places a sort controller (common or album variant), sets the attribute,
 * rarity and character toggles from the parameter's filters, and lays the character buttons out
 * two per row. It then derives the cell height from the number of characters. Each toggle, and the
 * clear button, only refreshes the clear button's mode; the toggles' states are read back into the
 * parameter only when GetSortParam is called. The clear button alternates between clearing every
 * toggle and setting every toggle.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TalsaRa;
using Network;

namespace Home.Card
{
    public class CardSortRealCell : ListRealCellBase
    {
        /// 各種ボタンX座標(左List)
        private const float CHARABTN_L = -190f;
        /// 各種ボタンX座標(右List)
        private const float CHARABTN_R = 32f;
        /// 各種ボタンY座標
        private const float CHARABTN_Y = 64f;
    
        // 並び順「通常」のセルの高さ
        private const int COMMON_SORT_BASE_HEIGHT = 222;
        // 並び順「アルバム」のセルの高さ
        private const int ALBUM_SORT_BASE_HEIGHT = 130;
        // ONOFFボタンがすべて含まれているときのセルの高さ
        private const int DEFAULT_ONOFF_HEIGHT = 379;
        // クリアボタンの追加分の高さ
        private const int ADD_HEIGHT = 22;
        // カテゴリー追加分の高さ
        private const int CHARA_BUTTON_HEIGHT = 64;
        /// セルの高さ
        public int cellHeight { get; private set; }
    
        [SerializeField] private UIWidget cell;                         // セル全体
        [SerializeField] private UIWidget sort;                         // 並び順
        [SerializeField] private UIWidget onoff;                        // On/Offボタン
        [SerializeField] private CardSortCellSortController sortCommonPrefab;        // ソートプレハブ（普通）
        [SerializeField] private CardSortCellSortController sortAlbumPrefab;        // ソートプレハブ（アルバム）
        private         CardSortCellSortController   sortController;        // ソートコントローラー
        [SerializeField] private CheckButtonBase    blueAttr;               // 属性ボタン：青
        [SerializeField] private CheckButtonBase    redAttr;                // 属性ボタン：赤
        [SerializeField] private CheckButtonBase    greenAttr;              // 属性ボタン：緑
        [SerializeField] private CheckButtonBase    whiteAttr;              // 属性ボタン：白
        [SerializeField] private CheckButtonBase    blackAttr;              // 属性ボタン：黒
        [SerializeField] private CheckButtonBase    rare1Button;            // レアリティボタン：★
        [SerializeField] private CheckButtonBase    rare2Button;            // レアリティボタン：★★
        [SerializeField] private CheckButtonBase    rare3Button;            // レアリティボタン：★★★
        [SerializeField] private CheckButtonBase    rare4Button;            // レアリティボタン：★★★★
        [SerializeField] private UIWidget   charaButtonHolder;  // キャラボタンのHolder
        [SerializeField] private DalnomexButtonBase clearButton;        // クリアボタン
        [SerializeField] private UISprite      clearButtonSprite; // クリアボタンのスプライト
        [SerializeField] private UILabel       clearButtonLabel;  // クリアボタンのテキスト
        private Dictionary<GameEnum.Attribute, CheckButtonBase> attributeButtons;   // 属性ボタン
        private Dictionary<int, CheckButtonBase> rareButtons;   // レアリティボタン
        private Dictionary<Network.CharacterInfo, CharacterSortButton> charaButtons;   // キャラボタン
    
        /// レアリティ、属性、ソートのフィルター
        private CardSortParameter   _sortParam;
        /// <summary>
        /// Set once in Setup. It decides whether unowned characters keep a user-editable state,
        /// both when the panel is built and when it is read back.
        /// </summary>
        private bool _albumPattern;
        /// セルの生成フラグ
        public bool ready { get; private set; }

        /// 条件クリアボタンのスプライト
        private readonly string ALL_CLEAR_SPRITE = "btn_ok_b";
        /// 条件クリアボタンのテキスト
        private readonly string ALL_CLEAR_LABEL = "home.card_sort.popup_allclear";
        /// 条件クリアボタンのスプライト(条件追加)
        private readonly string ALL_SET_SPRITE = "btn_sub_o_001";
        /// 条件クリアボタンのテキスト(条件追加)
        private readonly string ALL_SET_LABEL = "home.card_sort.popup_allset";

        // CardSortRealCellの生成
        public static CardSortRealCell Create(CardSortRealCell prefab, CardSortParameter sortParam, bool albumPattern = false)
        {
            CardSortRealCell newObj = UnityEngine.Object.Instantiate(prefab);
            // Setup runs right after instantiation, so ready and cellHeight are valid as soon as
            // Create returns.
            newObj.Setup(sortParam, albumPattern);
            return newObj;
        }

        // カードソートセルを準備する
        private void Setup(CardSortParameter sortParam, bool albumPattern)
        {
            _sortParam  = sortParam;
            this._albumPattern = albumPattern;

            // ソートボタンを生成して設置
            if(!albumPattern)
            {
                // The sort area's height comes from the variant chosen, and that height is added
                // into cellHeight further down.
                sort.height = COMMON_SORT_BASE_HEIGHT;
                sortController = UnityEngine.Object.Instantiate(sortCommonPrefab);
            }
            else
            {
                sort.height = ALBUM_SORT_BASE_HEIGHT;
                sortController = UnityEngine.Object.Instantiate(sortAlbumPrefab);
            }

            sortController.SetUp(sortParam);
            // The controller is reparented under the sort widget and then centred on it.
            sortController.MoveParentWithLocalTransform(sort.gameObject);
            sortController.transform.localPosition = Vector3.zero;
            
            // 属性ボタンの保存
            attributeButtons = new Dictionary<GameEnum.Attribute, CheckButtonBase>()
            {
                { GameEnum.Attribute.BLUE, blueAttr },
                { GameEnum.Attribute.RED, redAttr },
                { GameEnum.Attribute.GREEN, greenAttr },
                { GameEnum.Attribute.WHITE, whiteAttr },
                { GameEnum.Attribute.BLACK, blackAttr },
            };

            // レアリティボタンの保存
            rareButtons = new Dictionary<int, CheckButtonBase>()
            {
                { 1, rare1Button },
                { 2, rare2Button },
                { 3, rare3Button },
                { 4, rare4Button },
            };

            // キャラボタンの保存
            charaButtons = new Dictionary<Network.CharacterInfo, CharacterSortButton>();

            // クリアボタンのコールバックを設定
            clearButton.onClick = AllClear;
            SetClearButton();

            // 属性ボタンの初期状態を登録して、コールバックを定義
            foreach (var kvp in attributeButtons)
            {
                // Indexing the filter throws if a key is missing, so the parameter must already
                // hold all five attributes here, and rarities 1 to 4 in the loop below.
                kvp.Value.SetStatus(_sortParam.attributeFilter[kvp.Key]);
                // Any toggle puts the clear button back into clear mode, even if the last action
                // was a full clear.
                kvp.Value.callback = (b, s) =>  SetClearButton();
            }

            // レアリティボタンの初期状態を登録して、コールバックを定義
            foreach (var kvp in rareButtons)
            {
                kvp.Value.SetStatus(_sortParam.rareFilter[kvp.Key]);
                kvp.Value.callback = (b, s) => SetClearButton();
            }

            // キャラボタンの初期状態を登録して、コールバックを定義
            // キャラの所持情報を定義
            var charaList = DalnomexDataManager.GetMaster().characterList;
            CharacterSortButton button = null;
            // Each pass creates a button, registers it under its CharacterInfo, and places it by
            // its index. After the loop, button holds the last one created, which is used to
            // anchor the holder's bottom.
            for(int i = 0; i < charaList.Count; i++)
            {
                button = CharacterSortButton.Create(charaList[i], albumPattern);
                button.MoveParentWithLocalTransform(charaButtonHolder.gameObject);
                charaButtons.Add(charaList[i], button);
                SetAnchorCharaBtn(button, i);

                // 所持している or アルバム表示
                if(button.haveCharacter || albumPattern)
                {
                    // 保存されてない場合は設定
                    if(!_sortParam.charaFilter.ContainsKey(charaList[i].characterId))
                    {
                        button.SetStatus(true);
                    }
                    else
                    {
                        button.SetStatus(_sortParam.charaFilter[charaList[i].characterId]);
                    }
                }

                button.callback = (btn, s) =>
                {
                    SetClearButton();
                };
            }

            // With an empty character list no button exists, and the holder keeps its anchor.
            if(button != null)
            {
                charaButtonHolder.bottomAnchor.Set(button.transform, 0f, 0f);
            }

            // The rows are ceil(count/2). For 5 characters in the common layout: (4/2+1)=3 rows,
            // so 222+22+379+3*64 = 815. With 0 characters, -1/2 truncates to 0, so one row is
            // still reserved.
            cellHeight = sort.height + ADD_HEIGHT + DEFAULT_ONOFF_HEIGHT + ((charaList.Count -1)/ 2 + 1) * CHARA_BUTTON_HEIGHT;
            cell.height = cellHeight;

            ready = true;
        }

        // 位置を保存する
        private void SetAnchorCharaBtn(CharacterSortButton ui, int index)
        {
            // Even indices go to the left column and odd ones to the right. For example, index 3
            // gives x=32 and y = -35 - 64*1 = -99; index 0 gives x=-190 and y=-35.
            float x = index % 2 != 0 ? CHARABTN_R : CHARABTN_L;
            float y = - 35 - CHARABTN_Y * (index / 2);
            ui.transform.localPosition = new Vector3(x, y, 0f);
        }
        
        // 条件をクリアする
        private void AllClear()
        {
            // Frozen character buttons ignore SetStatus, so unowned characters outside the album
            // keep their state through this loop and through AllSet.
            foreach (var attr in attributeButtons)
            {
                attr.Value.SetStatus(false);
            }

            // Rare
            foreach (var rare in rareButtons)
            {
                rare.Value.SetStatus(false);
            }

            // キャラ
            foreach (var chara in charaButtons)
            {
                chara.Value.SetStatus(false);
            }

            // After a full clear, the button switches to set-all mode, so the next press calls
            // AllSet.
            SetClearButton(true);
        }

        // すべて選択
        private void AllSet()
        {
            foreach (var attr in attributeButtons)
            {
                attr.Value.SetStatus(true);
            }

            // Rare
            foreach (var rare in rareButtons)
            {
                rare.Value.SetStatus(true);
            }

            // キャラ
            foreach (var chara in charaButtons)
            {
                chara.Value.SetStatus(true);
            }

            // Restores clear mode, so presses on the clear button alternate between AllClear and
            // AllSet until a single toggle resets it.
            SetClearButton();
        }

        // ソート条件を取得する
        public CardSortParameter GetSortParam()
        {
            // Every filter is rebuilt as a new dictionary from the current button states and
            // written into the parameter object given to Create. That same object is then
            // returned.
            _sortParam.cardSortType = sortController.GetSortParam();

            var attributes = new Dictionary<GameEnum.Attribute,bool>();
            foreach (var attr in attributeButtons) 
            {
                attributes.Add(attr.Key, attr.Value.active);
            }
            _sortParam.attributeFilter = attributes;
            
            var rares = new Dictionary<int, bool>();
            foreach (var rare in rareButtons) 
            {
                rares.Add(rare.Key, rare.Value.active);
            }
            _sortParam.rareFilter = rares;

            var charas = new Dictionary<string, bool>();
            foreach (var chara in charaButtons) 
            {
                // アルバム or 所持キャラの場合のみ
                if(chara.Value.haveCharacter || _albumPattern)
                {
                    charas.Add(chara.Key.characterId, chara.Value.active);
                }
                // 持っていないキャラはTrueで固定で追加
                else
                {
                    // Outside the album, unowned characters are always stored as selected. This
                    // keeps them from hiding cards whatever the frozen button shows.
                    charas.Add(chara.Key.characterId, true);       // 持ってないキャラはTrueで固定
                }
            }
            _sortParam.charaFilter = charas;

            return _sortParam;
        }

        /// セル上部が画面の真ん中に来るようにする
        public void FixCenterPosition()
        {
            FixCenterPosition(0f);
        }
        /// セル上部が画面の真ん中に来るようにする（補正付き）
        /// - Parameter correction: 任意のY座標の補正
        public void FixCenterPosition(float correction)
        {
            Vector3 position = sort.transform.localPosition;
            // Only the sort widget moves. Its y becomes half the cell height plus the correction;
            // for example, a cellHeight of 815 gives 407.5.
            position.y = cellHeight / 2f + correction;
            sort.transform.localPosition = position;
        }

        // クリアボタンの初期状態のセットアップ
        public void SetClearButton(bool setAll = false)
        {
            // すべて選択の場合
            if(setAll)
            {
                clearButtonSprite.spriteName = ALL_SET_SPRITE;
                clearButtonLabel.text        = Localize.Get(ALL_SET_LABEL);
                clearButton.onClick          = AllSet;
            }
            else
            {
                clearButtonSprite.spriteName = ALL_CLEAR_SPRITE;
                clearButtonLabel.text        = Localize.Get(ALL_CLEAR_LABEL);
                clearButton.onClick          = AllClear;
            }
        }
    }
}
