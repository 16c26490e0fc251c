/*
 * A dressing screen button whose serialized type picks its click action: DECIDE starts the save
 * coroutine on the display, STYLE_CHANGE forwards to the UI controller, and NONE does nothing. Its
 * enabled and disabled states are shown only through the sprite's alpha.
 */
using TalsaRa;
using Network;
using UnityEngine;

namespace Home.Dressing
{
    public class DressingDisplayButton : DalnomexButtonBase
    {
        public enum ButtonType
        {
            NONE,
            DECIDE,
            STYLE_CHANGE
        }

        [SerializeField]
        private ButtonType _type;

        [SerializeField]
        private DressingDisplay _disp;

        [SerializeField]
        private DressingUIController _uiController;

        private UISprite _btnSprite;

        protected override void OnAwake()
        {
            // Cached here because Enabled and Disable tint it and rely on a UISprite on the same
            // object.
            this._btnSprite = base.GetComponent<UISprite>();
        }

        protected override void OnClickPreTask()
        {
            switch (this._type)
            {
                case ButtonType.DECIDE:
                    // The save coroutine runs on this button rather than on the display, so it
                    // stops if this button's GameObject is deactivated.
                    this.StartCoroutine(this._disp.SaveCharacterDressData());
                    break;

                case ButtonType.STYLE_CHANGE:
                    this._uiController.OnClickStyleChangeButton();
                    break;

                default:
                    break;
            }
        }

        public override void Enabled()
        {
            base.Enabled();

            this._btnSprite.color = Color.white;
        }

        public override void Disable()
        {
            base.Disable();

            // The disabled look is the same white at 70% opacity.
            this._btnSprite.color = new Color(1f, 1f, 1f, 0.7f);
        }
    }
}
