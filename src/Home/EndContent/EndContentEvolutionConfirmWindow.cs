/*
 * Opens a small confirm popup for card evolution or, when evo is null, for limit break, and
 * chooses the localisation key prefix to match. Both buttons close the popup first and then run
 * their callback. When enableAction is false, the message switches to the shortage text and the OK
 * button is dimmed and loses its collider.
 */
using System;
using UnityEngine;
using TalsaRa;

namespace Home.EndContent
{
	/// <summary>
	/// カード進化(evoがnullの時は限界突破)の確認ウィンドウ.
	/// 実行できない時(enableActionがfalse)はOKボタンを押せなくする.
	/// </summary>
	public class EndContentEvolutionConfirmWindow : MonoBehaviourExtend
	{
		private const float DISABLE_ALPHA = 0.3f;

		private DalnomexCommonWindowBase _popup;

		public void OpenWindow(GameObject parent, Network.UserCardInfo userCard, Network.CardEvolutionInfo evo, bool enableAction, Action onConfirm, Action onCancel)
		{
			string keyPrefix = (evo != null) ? "ec.map.popup.evolution_confirm." : "ec.map.popup.limit_break_confirm.";

			string message;
			if (enableAction)
			{
				message = Localize.Get(keyPrefix + "message", userCard.masterCard.name);
			}
			else
			{
				// The shortage text takes no card name argument.
				message = Localize.Get(keyPrefix + "shortage");
			}

			_popup = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			_popup.SetWindowSize<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.WindowSize.SIZE_S)
				.SetTitle<DalnomexCommonWindowBase>(Localize.Get(keyPrefix + "title"))
				.SetMessage<DalnomexCommonWindowBase>(message);

			_popup.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () =>
			{
				// Closing before the callback clears _popup first, so a popup that the callback
				// opens through OpenWindow stays stored.
				CloseWindow();
				if (onCancel != null)
				{
					onCancel();
				}
			});

			var okButton = _popup.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () =>
			{
				CloseWindow();
				if (onConfirm != null)
				{
					onConfirm();
				}
			});

			if (!enableAction)
			{
				okButton.widget.alpha = DISABLE_ALPHA;
				// Turning off the collider is what blocks presses; the lowered alpha only shows
				// the state.
				okButton.enabledCollider = false;
			}

			_popup.Open();
		}

		private void CloseWindow()
		{
			if (_popup != null)
			{
				_popup.Close();
				_popup = null;
			}
		}
	}
}
