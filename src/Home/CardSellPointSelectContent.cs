/*
 * Pairs the Luna and coin buttons as a two-way choice inside the sell window. Start selects Luna
 * and wires each button to check itself and uncheck the other, so IsSelectPoint reflects the last
 * press. SetView gives both buttons their amounts, picks the notice text and colour, and locks the
 * choice to Luna when coin conversion is not possible.
 */
using System;
using UnityEngine;

namespace Home
{
    public class CardSellPointSelectContent : MonoBehaviour
    {
        [SerializeField]
        private CardSellPointSelectButton _lunaButton;

        [SerializeField]
        private CardSellPointSelectButton _pointButton;

        [SerializeField]
        private UILabel _label;

        /// <summary>
        /// Follows the coin button alone; with both buttons locked it stays false, so the sale is
        /// paid in Luna.
        /// </summary>
        public bool IsSelectPoint { get { return _pointButton.IsActive; } }

        #region UnityMethod

        private void Start()
        {
            // ルーナを初期値で選択状態にしておく
            _lunaButton.SetActiveView(true);
            _pointButton.SetActiveView(false);

            // ルーナボタン押下でアクティブ状態を遷移
            _lunaButton.SetButtonAction(delegate()
            {
                _lunaButton.SetActiveView(true);
                _pointButton.SetActiveView(false);
            });

            // ポイントボタン押下でアクティブ状態を遷移
            _pointButton.SetButtonAction(delegate()
            {
                _lunaButton.SetActiveView(false);
                _pointButton.SetActiveView(true);
            });
        }

        #endregion

        public void SetView(int luna, Tuple<int, bool> point)
        {
            // Coin is offered only when the sum is positive and no card is worth zero points.
            // Example: points 5 and 0 give (5, true), so hasPoint is false and the alert2 text
            // shows; all zeros give alert1.
            var hasPoint = point.Item1 > 0 && point.Item2 == false;

            _lunaButton.SetView(CardSellPointSelectButton.ButtonType.LUNA, luna);
            _pointButton.SetView(CardSellPointSelectButton.ButtonType.POINT, point.Item1);
            DalnomexLabelColor.UpdateLabelColor(_label, hasPoint ? DalnomexLabelColor.ColorType.NORMAL_GRAY : DalnomexLabelColor.ColorType.DANGER_PINK1, false);

            if (point.Item1 > 0)
            {
                _label.text = Localize.Get(point.Item2 ? "home.card_sell.label.window_alert2" : "home.card_sell.label.window_info");
            }
            else
            {
                _label.text = Localize.Get("home.card_sell.label.window_alert1");
            }

            // Both colliders are switched off when coin is unavailable, since Luna is then the
            // only choice and is already selected.
            _lunaButton.enabledCollider = _pointButton.enabledCollider = hasPoint;
            _pointButton.SetVisible(hasPoint);
        }

        public int GetPrice(bool isPoint)
        {
            // false picks the Luna amount, true the coin amount.
            return !isPoint ? _lunaButton.Price : _pointButton.Price;
        }
    }
}
