/*
 * Builds the invitation-code input popup at run time. It creates a host GameObject under the given
 * parent, puts a common window inside it and places an InvitationInputContent in the window's base
 * sprite. The OK button starts disabled and dimmed, and follows the content's CheckOK. OK submits
 * through the content, and Cancel closes the window. After a successful registration,
 * OnDisplayUpdate runs and then the window closes and the host object is destroyed.
 */
using System;
using TalsaRa.InvokeExtension;
using Dalnomex;
using Network;
using Dalnomex.Api;
using UnityEngine;

namespace Home.Invitation
{
	public class InvitationInputWindow : TalsaRa.MonoBehaviourExtend
	{
		private const float INACTIVE_ALPHA = 0.3f;

		private const float ACTIVE_ALPHA = 1f;

		private DalnomexCommonWindowBase _window;

		private InvitationInputContent _content;

		public System.Action OnDisplayUpdate { get; set; }

		public static InvitationInputWindow ShowWindow(GameObject parent)
		{
			GameObject gameObject = new GameObject(typeof(InvitationInputWindow).Name);
			InvitationInputWindow invitationWindow = gameObject.AddComponent<InvitationInputWindow>();
			// The host object takes parent's layer so the popup renders with the display that
			// opened it.
			invitationWindow.MoveParentWithLocalTransform(parent);
			invitationWindow.SetLayer(parent.layer);
			invitationWindow._window = DalnomexCommonWindowBase.CreateCommonWindow(gameObject);
			invitationWindow._content = InvitationInputContent.Create(invitationWindow._window.baseSprite.gameObject);
			// OnDisplayUpdate runs before closing, so the opening display refreshes while this
			// window is still being torn down.
			invitationWindow._content.OnSuccess = delegate
			{
				InvocationHelper.InvokeSafe(invitationWindow.OnDisplayUpdate);
				invitationWindow._Close();
			};
			invitationWindow._window.isShowCloseButton = false;
			invitationWindow._window.SetWindowSize<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.WindowSize.SIZE_M).SetTitle<DalnomexCommonWindowBase>(Localize.Get("invitation.input_window.title")).SetContentsAnchor<DalnomexCommonWindowBase>(invitationWindow._content.gameObject)
				.AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, invitationWindow._Close);
			DalnomexWindowButton checkButton = invitationWindow._CreateDoubleOKControllableButton(invitationWindow._window, Localize.Get("ui.popup.ok"), invitationWindow._content.OnSubmit);
			// The OK button starts with its collider off and alpha at 0.3, so an empty code cannot
			// be submitted until the content reports text.
			checkButton.enabledCollider = false;
			checkButton.widget.alpha = INACTIVE_ALPHA;
			// The handler toggles both the collider and the alpha, so a disabled button looks
			// dimmed and cannot be clicked.
			invitationWindow._content.CheckOK += delegate(bool canCheck)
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
			invitationWindow._window.AddButton<DalnomexCommonWindowBase>(checkButton).Open();
			return invitationWindow;
		}

		private void _Close()
		{
			if (_window != null)
			{
				_window.Close();
				// The close callback destroys the whole host GameObject created in ShowWindow; the
				// check skips this if it is already gone.
				_window.OnCloseAction = delegate
				{
					if (base.gameObject != null)
					{
						UnityEngine.Object.Destroy(base.gameObject);
					}
				};
			}
		}

		private DalnomexWindowButton _CreateDoubleOKControllableButton(DalnomexCommonWindowBase window, string useBtnName, System.Action onClick)
		{
			// Builds an orange OK-sound button for the right slot of a two-button window. It is
			// returned so the caller can turn its collider and alpha on and off.
			DalnomexWindowButton dalnomexWindowButton = DalnomexWindowButton.CreateWindowButton(window.gameObject);
			dalnomexWindowButton.SetButtonColor(DalnomexWindowButton.ButtonColor.ORANGE);
			dalnomexWindowButton.Setup(window.baseSprite.cachedTransform, DalnomexWindowButton.ButtonSide.DOUBLE_RIGHT, useBtnName, onClick);
			dalnomexWindowButton.playSEType = DalnomexButtonBase.ButtonSEType.OK;
			return dalnomexWindowButton;
		}
	}
}
