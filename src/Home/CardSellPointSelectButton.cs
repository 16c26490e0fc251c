/*
 * Implements one of the two payout options in the sell window, Luna or coin. SetView records the
 * price, builds a large icon inside _icon and shows the value, and SetActiveView swaps the sprites
 * and label colour to show whether the option is checked. CardSellPointSelectContent reads
 * IsActive and Price to learn which option was chosen and its amount.
 */
using UnityEngine;

namespace Home
{
    public class CardSellPointSelectButton : DalnomexButtonBase
    {
        public enum ButtonType
        {
            LUNA,
            POINT,
        }

        [SerializeField]
        private UIWidget _rootWidget;

        [SerializeField]
        private GameObject _icon;

        [SerializeField]
        private UILabel _valueLabel;

        [SerializeField]
        private UISprite _baseSprite;

        [SerializeField]
        private UISprite _checkboxSprite;

        [SerializeField]
        private UILabel _pointNameLabel;

        private DalnomexThumbnailController _thumbController;

        /// <summary>
        /// Set only by SetActiveView; the content reads it to decide whether the coin option was
        /// chosen.
        /// </summary>
        public bool IsActive { get; private set; }
        
        /// <summary>
        /// The amount GetPrice returns when this option is chosen, taken from the value passed to
        /// SetView.
        /// </summary>
        public int Price { get; private set; }

        /// <summary>
        /// ボタン内部の要素を設定する
        /// </summary>
        /// <param name="buttonType"></param>
        /// <param name="price"></param>
        public void SetView(ButtonType buttonType, int price)
        {
            Price = price;

            // A new thumbnail controller is created under _icon each time SetView is called.
            _thumbController = DalnomexThumbnailController.Create(_icon, DalnomexThumbnailController.ThumbSize.SIZE_L);
            _thumbController.SetDepth(3);
            // The icon's own button is made not clickable.
            _thumbController.button.enabledCollider = false;

            switch (buttonType)
            {
                case ButtonType.LUNA:
                    _thumbController.UpdateLuna();
                    break;

                case ButtonType.POINT:
                    _thumbController.UpdateAlternaCoin();
                    break;
            }
            
            _valueLabel.text = price.ToString();
        }

        /// <summary>
        /// 変換先がない場合は、変換できない旨をわかりやすく表示する
        /// </summary>
        /// <param name="visible"></param>
        public void SetVisible(bool visible)
        {
            // The option is only dimmed to 0.3 alpha; blocking presses is done separately through
            // enabledCollider.
            _rootWidget.alpha = (!visible) ? 0.3f : 1.0f;
        }

        /// <summary>
        /// ボタン全体に押下イベントがつく
        /// </summary>
        /// <param name="action"></param>
        public void SetButtonAction(System.Action action)
        {
            // Replaces the handler, so each call discards the earlier action.
            this.onClick = action;
        }

        /// <summary>
        /// ボタンのアクティブ状態の遷移
        /// </summary>
        /// <param name="active"></param>
        public void SetActiveView(bool active)
        {
            _baseSprite.spriteName = !active ? "base_check_off" : "base_list";
            _checkboxSprite.spriteName = !active ? "check_inactive" : "check_active";
            _pointNameLabel.color = !active ? DalnomexLabelColor.COLOR_COMMON_GRAY : DalnomexLabelColor.COLOR_STRONG_BLUE;

            IsActive = active;
        }
    }
}
