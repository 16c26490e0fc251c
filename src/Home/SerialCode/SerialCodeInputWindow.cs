/*
 * Builds a modal window around SerialCodeInputContent for one campaign, with a Cancel button and
 * an OK button that starts a submit. The OK button begins inactive and follows the content's
 * CheckOK event, so it responds only while the code field is non-empty. A successful registration
 * raises OnDisplayUpdate and then closes the window, destroying the host object once closing
 * finishes.
 */
using Network;
using UnityEngine;
using TalsaRa.InvokeExtension;

namespace Home.SerialCode
{
    public class SerialCodeInputWindow : TalsaRa.MonoBehaviourExtend
    {
        const float INACTIVE_ALPHA = 0.3f;
        const float ACTIVE_ALPHA = 1.0f;
        
        public System.Action OnDisplayUpdate { get; set; }

        DalnomexCommonWindowBase _window;

        SerialCodeInputContent _content;

        public static SerialCodeInputWindow ShowWindow(GameObject parent, SerialCampaignInfo campaignInfo)
        {
            GameObject obj = new GameObject(typeof(SerialCodeInputWindow).Name);
            SerialCodeInputWindow inputWindow = obj.AddComponent<SerialCodeInputWindow>();

            inputWindow.MoveParentWithLocalTransform(parent);
            inputWindow.SetLayer(parent.layer);

            inputWindow._window = DalnomexCommonWindowBase.CreateCommonWindow(obj);

            inputWindow._content = SerialCodeInputContent.Create(inputWindow._window.baseSprite.gameObject, campaignInfo);

            // OnDisplayUpdate is read when the callback runs, so a caller can assign it after
            // ShowWindow returns.
            inputWindow._content.OnSuccess = () =>
            {
                inputWindow.OnDisplayUpdate.InvokeSafe();
                inputWindow._Close();
            };

            // The window's own close button is turned off; this code closes it through the Cancel
            // button or a successful submit.
            inputWindow._window.isShowCloseButton = false;

            inputWindow._window.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M)
                               .SetTitle(campaignInfo.name)
                               .SetContentsAnchor(inputWindow._content.gameObject)
                               .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, inputWindow._Close);

            // Built by hand instead of through the ButtonType overload, so a reference is kept for
            // toggling its collider and alpha.
            DalnomexWindowButton checkButton = inputWindow._CreateDoubleOKControllableButton(inputWindow._window, Localize.Get("ui.popup.ok"), inputWindow._content.OnSubmit);

            // Starts disabled at alpha 0.3 because the field is empty when the window opens.
            checkButton.enabledCollider = false;
            checkButton.widget.alpha = INACTIVE_ALPHA;

            inputWindow._content.CheckOK += (bool canCheck) =>
            {
                if (canCheck)
                {
                    checkButton.enabledCollider = true;
                    checkButton.widget.alpha = ACTIVE_ALPHA;
                }
                else
                {
                    checkButton.enabledCollider = false;
                    checkButton.widget.alpha = INACTIVE_ALPHA;
                }
            };

            inputWindow._window.AddButton(checkButton).Open();

            return inputWindow;
        }
        
        void _Close()
        {
            if (_window != null)
            {
                _window.Close();
                // The handler destroys the host GameObject, taking this component and the window
                // created under it.
                _window.OnCloseAction = () =>
                {
                    if (gameObject != null)
                    {
                        Destroy(gameObject);
                    }
                };
            }
        }

        private DalnomexWindowButton _CreateDoubleOKControllableButton(DalnomexCommonWindowBase window, string useBtnName, System.Action onClick)
        {
            DalnomexWindowButton obj = DalnomexWindowButton.CreateWindowButton(window.gameObject);
            obj.SetButtonColor(DalnomexWindowButton.ButtonColor.ORANGE);
            obj.Setup(window.baseSprite.cachedTransform, DalnomexWindowButton.ButtonSide.DOUBLE_RIGHT, useBtnName, onClick);
            
            obj.playSEType = DalnomexButtonBase.ButtonSEType.OK;
            
            return obj;
        }
    }
}
