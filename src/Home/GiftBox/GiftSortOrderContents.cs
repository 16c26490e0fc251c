/*
 * Builds the sort-and-filter panel for the gift box and keeps its choices in one static
 * GiftSortOption that outlives each panel instance. Start maps each enum value to its check
 * button, wires the button callbacks and sets the checks from the stored option, so a reopened
 * panel shows the last choice. The sort-type and gift-type buttons act as radio groups that write
 * the single active key back, while the rarity buttons rebuild the flag sets from all checked
 * buttons. Choosing a gift type also dims and locks the rarity groups that don't apply, and
 * GetGiftSortOption hands the same shared object to other code.
 */
namespace Home.GiftBox
{
    using TalsaRa;
    using UnityEngine;

    public class GiftSortOrderContents : MonoBehaviourExtend
    {
        #region Constants & Enums

        const string PREFAB_PATH = "Prefabs/Window/GiftBox/GiftSortOrderContents";
        /// <summary>
        /// Alpha for a rarity group whose gift type is not selected.
        /// </summary>
        const float INACTIVE_ALPHA = 0.3f;

        #endregion
        #region Serialize Fields
        [SerializeField]
        CheckButtonBase _newBtn;

        [SerializeField]
        CheckButtonBase _expBtn;

        [SerializeField]
        CheckButtonBase _allBtn;
        #endregion
        #region Serialize Fields
        [SerializeField]
        CheckButtonBase _cardBtn;

        [SerializeField]
        CheckButtonBase _abilityBtn;

        [SerializeField]
        CheckButtonBase _otherBtn;

        [SerializeField]
        UIWidget _cardRarityContainer;

        [SerializeField]
        CheckButtonBase _cardRarity1Btn;

        [SerializeField]
        CheckButtonBase _cardRarity2Btn;

        [SerializeField]
        CheckButtonBase _cardRarity3Btn;

        [SerializeField]
        CheckButtonBase _cardRarity4Btn;

        [SerializeField]
        UIWidget _abilityRarityContainer;

        [SerializeField]
        CheckButtonBase _abilityRarityNBtn;

        [SerializeField]
        CheckButtonBase _abilityRarityHNBtn;

        [SerializeField]
        CheckButtonBase _abilityRarityRBtn;

        [SerializeField]
        CheckButtonBase _abilityRarityHRBtn;

        [SerializeField]
        CheckButtonBase _abilityRaritySRBtn;

        [SerializeField]
        CheckButtonBase _abilityRaritySSRBtn;
        #endregion
        #region Private Field
        System.Collections.Generic.Dictionary<GameEnum.GiftSortType, CheckButtonBase> _giftSortTypeButtons;
        System.Collections.Generic.Dictionary<GameEnum.GiftType, CheckButtonBase> _giftTypesButtons;
        System.Collections.Generic.Dictionary<GiftSortOption.CardRarity, CheckButtonBase> _cardRarityButtons;
        System.Collections.Generic.Dictionary<GiftSortOption.AbilityRarity, CheckButtonBase> _abilityRarityButtons;
        /// <summary>
        /// This field is static, so the selection is shared by every panel and kept after a panel
        /// is destroyed. Start and GetGiftSortOption both create it on first use, and either way it
        /// starts from the default constructor: ALL, NEW and every rarity.
        /// </summary>
        static GiftSortOption _giftSortOption;
        #endregion

        #region Unity Event Functions

        // Start is called before the first frame update
        void Start()
        {
            if (_giftSortOption == null)
            {
                _giftSortOption = new GiftSortOption();
            }

            // Only NEW and EXPIRATION have buttons, so a stored sort type other than these two
            // would leave both buttons unchecked.
            _giftSortTypeButtons = new System.Collections.Generic.Dictionary<GameEnum.GiftSortType, CheckButtonBase>()
            {
                { GameEnum.GiftSortType.NEW, _newBtn },
                { GameEnum.GiftSortType.EXPIRATION, _expBtn },
            };

            // ALL sits in the same group as CARD, ABILITY and OTHER, so choosing ALL unchecks the
            // specific type buttons.
            _giftTypesButtons = new System.Collections.Generic.Dictionary<GameEnum.GiftType, CheckButtonBase>()
            {
                { GameEnum.GiftType.CARD, _cardBtn},
                { GameEnum.GiftType.ABILITY, _abilityBtn},
                { GameEnum.GiftType.OTHER, _otherBtn},
                { GameEnum.GiftType.ALL, _allBtn},
            };

            _cardRarityButtons = new System.Collections.Generic.Dictionary<GiftSortOption.CardRarity, CheckButtonBase>()
            {
                { GiftSortOption.CardRarity.RARE1, _cardRarity1Btn },
                { GiftSortOption.CardRarity.RARE2, _cardRarity2Btn },
                { GiftSortOption.CardRarity.RARE3, _cardRarity3Btn },
                { GiftSortOption.CardRarity.RARE4, _cardRarity4Btn },
            };
            _abilityRarityButtons = new System.Collections.Generic.Dictionary<GiftSortOption.AbilityRarity, CheckButtonBase>()
            {
                { GiftSortOption.AbilityRarity.N, _abilityRarityNBtn},
                { GiftSortOption.AbilityRarity.HN, _abilityRarityHNBtn},
                { GiftSortOption.AbilityRarity.R, _abilityRarityRBtn},
                { GiftSortOption.AbilityRarity.HR, _abilityRarityHRBtn},
                { GiftSortOption.AbilityRarity.SR, _abilityRaritySRBtn},
                { GiftSortOption.AbilityRarity.SSR, _abilityRaritySSRBtn},
            };

            foreach(var sortBtn in _giftSortTypeButtons)
            {
                sortBtn.Value.callback = OnTapSortButton;
                sortBtn.Value.SetStatus(sortBtn.Key == _giftSortOption.giftSortType);
            }
            foreach (var typeBtn in _giftTypesButtons)
            {
                typeBtn.Value.callback = OnTapTypeButton;
                typeBtn.Value.SetStatus(typeBtn.Key == _giftSortOption.giftType);
            }

            foreach (var cardRarityBtn in _cardRarityButtons)
            {
                cardRarityBtn.Value.callback = OnTapCardRarityButton;
                // A rarity button is checked only when its own bit is set in the stored flags.
                cardRarityBtn.Value.SetStatus(((_giftSortOption.cardRarities & cardRarityBtn.Key) == cardRarityBtn.Key));
            }

            foreach (var abilityRarityBtn in _abilityRarityButtons)
            {
                abilityRarityBtn.Value.callback = OnTapAbilityRarityButton;
                abilityRarityBtn.Value.SetStatus(((_giftSortOption.abilityRarities & abilityRarityBtn.Key) == abilityRarityBtn.Key));
            }

            // This must run after the type buttons have their status, because it reads their
            // active state to dim or enable the rarity groups.
            _ChangeRarityContainerActive();
        }
        #endregion
        #region Public Function
        /// <summary>
        /// リストソートオプションUI生成処理.
        /// </summary>
        /// <returns>The create.</returns>
        /// <param name="parent">Parent.</param>
        public static GiftSortOrderContents Create(GameObject parent)
        {
            // Loads the prefab from Resources, clones it and attaches it under parent. It copies
            // the parent's layer so the clone renders on the same layer.
            GiftSortOrderContents win = Object.Instantiate<GiftSortOrderContents>(Resources.Load<GiftSortOrderContents>(PREFAB_PATH));

            win.AddChildWithLocalTransform(win.gameObject, parent);
            win.SetLayer(parent.layer);

            return win;
        }

        /// <summary>
        /// リストソートボタンタップ
        /// </summary>
        /// <param name="button">Button.</param>
        /// <param name="active">Active.</param>
        public void OnTapSortButton(CheckButtonBase button, bool active)
        {
            // Radio behaviour: only the tapped button stays checked, and the key of the checked
            // button becomes the sort type. The active argument is not read. If the tapped button
            // is not in the map, every button is unchecked and the stored sort type stays
            // unchanged.
            foreach(var sortBtn in _giftSortTypeButtons)
            {
                sortBtn.Value.SetStatus(sortBtn.Value == button);
                if (sortBtn.Value.active)
                {
                    _giftSortOption.giftSortType = sortBtn.Key;
                }
            }

        }

        /// <summary>
        /// リストソートボタンタップ
        /// </summary>
        /// <param name="button">Button.</param>
        /// <param name="active">Active.</param>
        public void OnTapTypeButton(CheckButtonBase button, bool active)
        {
            // Same radio scheme as the sort buttons, applied to the gift type.
            foreach (var typeBtn in _giftTypesButtons)
            {
                typeBtn.Value.SetStatus(typeBtn.Value == button);
                if (typeBtn.Value.active)
                {
                    _giftSortOption.giftType = typeBtn.Key;
                }
            }

            // The rarity groups' enabled state follows the newly chosen type, so it is refreshed
            // after every type tap.
            _ChangeRarityContainerActive();
        }

        public void OnTapCardRarityButton(CheckButtonBase button, bool active)
        {
            // The flags are cleared and then rebuilt from every button's current checked state,
            // rather than toggling only the tapped bit, so the stored value mirrors the buttons.
            // Example: with RARE2 and RARE4 checked the result is 4 | 16 = 20. With none checked
            // it is 0, which ConvertCardRaritiesToList turns into null.
            _giftSortOption.cardRarities = 0;

            foreach(var cardRarityBtn in _cardRarityButtons)
            {
                _giftSortOption.cardRarities = cardRarityBtn.Value.active
                    ? _giftSortOption.cardRarities | cardRarityBtn.Key
                    : _giftSortOption.cardRarities;
            }
        }

        public void OnTapAbilityRarityButton(CheckButtonBase button, bool active)
        {
            // Same clear-and-rebuild as for card rarities, over the six ability buttons.
            _giftSortOption.abilityRarities = 0;

            foreach (var cardRarityBtn in _abilityRarityButtons)
            {
                _giftSortOption.abilityRarities = cardRarityBtn.Value.active
                    ? _giftSortOption.abilityRarities | cardRarityBtn.Key
                    : _giftSortOption.abilityRarities;
            }
        }
        #endregion

        #region Private Function
        /// <summary>
        /// 選択の画面種別ボタンよってレアリティのUIとボタンを切り替えさせるメソッド.
        /// </summary>
        void _ChangeRarityContainerActive()
        {
            // Only the CARD and ABILITY entries are acted on, so with OTHER or ALL selected both
            // rarity groups end up dimmed and locked. The stored rarity flags are not changed
            // here, so they return as they were when the type is chosen again.
            foreach (var typeBtn in _giftTypesButtons)
            {
                //カードボタン選択かつボタンがアクティブの場合.
                if (typeBtn.Key == GameEnum.GiftType.CARD)
                {
                    if (typeBtn.Value.active)
                    {
                        _cardRarityContainer.alpha = 1.0f;
                        SetCardRarityBtnActive(true);
                    }
                    else
                    {
                        _cardRarityContainer.alpha = INACTIVE_ALPHA;
                        SetCardRarityBtnActive(false);
                    }
                } else if (typeBtn.Key == GameEnum.GiftType.ABILITY)
                {
                    if (typeBtn.Value.active)
                    {
                        _abilityRarityContainer.alpha = 1.0f;
                        SetAbilityRarityBtnActive(true);
                    }
                    else
                    {
                        _abilityRarityContainer.alpha = INACTIVE_ALPHA;
                        SetAbilityRarityBtnActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// カードレアリティの全ボタンのアクティブ処理.
        /// </summary>
        void SetCardRarityBtnActive(bool active)
        {
            // Only each button's BoxCollider is switched, and buttons without one are skipped. The
            // checked state and the stored flags stay as they are.
            foreach (var cardRarityBtn in _cardRarityButtons)
            {
                var boxCollider = cardRarityBtn.Value.GetComponent<BoxCollider>();
                if (boxCollider != null)
                {
                    boxCollider.enabled = active;
                }
            }
        }

        /// <summary>
        /// アビリティレアリティの全ボタンのアクティブ処理.
        /// </summary>
        void SetAbilityRarityBtnActive(bool active)
        {
            foreach (var cardRarityBtn in _abilityRarityButtons)
            {
                var boxCollider = cardRarityBtn.Value.GetComponent<BoxCollider>();
                if (boxCollider != null)
                {
                    boxCollider.enabled = active;
                }
            }
        }
        #endregion

        #region Public Function
        /// <summary>
        /// オプション情報を返却するメソッド.
        /// </summary>
        /// <returns>The parameters.</returns>
        public static GiftSortOption GetGiftSortOption()
        {
            // Creates the shared option on demand, so callers get the defaults even if no panel
            // has started yet.
            if(_giftSortOption == null)
            {
                _giftSortOption = new GiftSortOption();
            }
            return _giftSortOption;
        }
        #endregion
    }
}
