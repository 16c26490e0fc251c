/*
 * Drives a row of check buttons that works as a single-choice sort selector for a card list. SetUp
 * must run first: it picks one of two button layouts depending on whether sortNumber is assigned,
 * maps each sort type to its button, routes every tap to OnTapSortButton and marks the button
 * matching the given sort parameter. Taps then keep one button on, and GetSortParam reads the
 * chosen sort type back from whichever button is active. The given parameter is only read here,
 * never written.
 */
using System.Collections.Generic;
using TalsaRa;
using UnityEngine;

namespace Home.Card
{
    /// <summary>
    /// カードリストセルのヘッダコントローラ
    /// </summary>
    public class CardSortCellSortController : MonoBehaviourExtend
    {
        [SerializeField]
        private UIWidget widget;

        [SerializeField]
        private CheckButtonBase sortGet;

        [SerializeField]
        private CheckButtonBase sortRare;

        [SerializeField]
        private CheckButtonBase sortLv;

        [SerializeField]
        private CheckButtonBase sortHealth;

        [SerializeField]
        private CheckButtonBase sortAttack;

        [SerializeField]
        private CheckButtonBase sortDefense;

        [SerializeField]
        private CheckButtonBase sortChara;

        [SerializeField]
        private CheckButtonBase sortNumber;

        /// <summary>
        /// Null until SetUp runs, so OnTapSortButton and GetSortParam depend on SetUp having been
        /// called first.
        /// </summary>
        private Dictionary<CardSortParameter.CardSortType, CheckButtonBase> sortButtons;

        public int height { get { return widget.height; } }

        private CardSortParameter _sortParam;

        /// <summary>
        /// The layout is chosen by inspector wiring: with sortNumber left unassigned the
        /// seven-button layout is used, and with it assigned only rarity and number are offered.
        /// </summary>
        public bool isCommonSortParam { get { return sortNumber == null; } }

        /// <summary>
        /// セル初期化
        /// </summary>
        /// <param name="sortParam"></param>
        public void SetUp(CardSortParameter sortParam)
        {
            _sortParam = sortParam;

            if (isCommonSortParam)
            {
                sortButtons = new Dictionary<CardSortParameter.CardSortType, CheckButtonBase>
                {
                    { CardSortParameter.CardSortType.GET, sortGet },
                    { CardSortParameter.CardSortType.RARE, sortRare },
                    { CardSortParameter.CardSortType.LV, sortLv },
                    { CardSortParameter.CardSortType.HEALTH, sortHealth },
                    { CardSortParameter.CardSortType.ATTACK, sortAttack },
                    { CardSortParameter.CardSortType.DEFENSE, sortDefense },
                    { CardSortParameter.CardSortType.CHARA, sortChara }
                };
            }
            else
            {
                sortButtons = new Dictionary<CardSortParameter.CardSortType, CheckButtonBase>
                {
                    { CardSortParameter.CardSortType.RARE, sortRare },
                    { CardSortParameter.CardSortType.NUMBER, sortNumber }
                };
            }
            // If the saved sort type has no button in this layout, LV is marked active instead.
            // The rarity and number layout has no LV key, so RARE is marked active there.
            bool defaultSort = true;
            foreach (var buttonPair in sortButtons)
            {
                // All buttons share one tap handler, so this dictionary is the only link from a
                // button back to its sort type.
                buttonPair.Value.callback = OnTapSortButton;

                var active = buttonPair.Key == _sortParam.cardSortType;
                buttonPair.Value.SetStatus(active);

                if (active)
                {
                    defaultSort = false;
                }
            }
            if (defaultSort)
            {
                // This relies on the fallback key existing in the chosen dictionary, LV in the
                // seven-button layout and RARE in the two-button one, or the lookup throws.
                sortButtons[isCommonSortParam ? CardSortParameter.CardSortType.LV : CardSortParameter.CardSortType.RARE].SetStatus(true);
            }
        }

        /// <summary>
        /// ソートタイプ変更時。
        /// </summary>
        public void OnTapSortButton(CheckButtonBase button, bool active)
        {
            foreach (var button_pair in sortButtons)
            {
                // Exactly one button stays active, the tapped one, whatever state the tap
                // reported.
                button_pair.Value.SetStatus(button_pair.Value == button);
            }
        }

        /// <summary>
        /// Because taps leave a single active button, the first active one found is the current
        /// choice.
        /// </summary>
        public CardSortParameter.CardSortType GetSortParam()
        {
            foreach (var buttonPair in sortButtons)
            {
                if (buttonPair.Value.active)
                {
                    return buttonPair.Key;
                }
            }

            // RARE is returned only when no button is active.
            return CardSortParameter.CardSortType.RARE;
        }
    }
}
