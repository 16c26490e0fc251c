/*
 * Contact form dialog: Create builds the window and its content, whose Cell the checks read. OK
 * validates the cell in a fixed order and shows either an error dialog or a send confirmation;
 * Cancel closes the window. Scrolling of the list drag area is turned off while these sub-dialogs
 * are up, and sub-windows are drawn one sorting order above this window.
 */
using System.Collections;

using TalsaRa;

using UnityEngine;

namespace Home
{
	public class ContactFormWindow : DalnomexCommonWindowBase
	{
		/// <summary>
		/// Results of CheckError; UNKOWN, and any state without its own case in HandleError, shows
		/// the connection error text.
		/// </summary>
		private enum ERROR_STATE
		{
			NONE,
			NO_MAIL_ADDRESS,
			INVALID_MAIL_ADDRESS,
			DEFAULT_DETAIL,
			NO_OCCURENCE_TIME,
			NO_FREQUENCY,
			UNKOWN
		}

		private ContactFormContent content;

		private ListDragArea dragArea;

		/// <summary>
		/// Found on first use and cached; a null result is searched for again next time.
		/// </summary>
		public ListDragArea DragArea
		{
			get
			{
				if (this.dragArea == null)
				{
					this.dragArea = base.GetComponentInChildren<ListDragArea>();
				}
				return this.dragArea;
			}
		}

		public static ContactFormWindow Create(GameObject parent)
		{
			ContactFormWindow contactFormWindow = DalnomexCommonWindowBase.Create<ContactFormWindow>(parent);
			contactFormWindow.CreateContent();
			return contactFormWindow;
		}

		protected override void OnAwake()
		{
			base.OnAwake();
			this.isShowCloseButton = false;
			this.SetWindowSize<ContactFormWindow>(DalnomexCommonWindowBase.WindowSize.SIZE_L).SetTitle<ContactFormWindow>(Localize.Get("contact.form.title")).SetMessage<ContactFormWindow>(string.Empty);
			this.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, delegate
			{
				this.OnClickCancel();
			});
			this.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, delegate
			{
				this.OnClickOk();
			});
		}

		private void CreateContent()
		{
			this.content = ContactFormContent.Create(base.gameObject, this);
		}

		private void OnClickOk()
		{
			// Scrolling stops before validation; the error dialog's close action and the confirm
			// dialog's cancel button turn it back on.
			this.SetScrollable(false);
			ContactFormWindow.ERROR_STATE errorState = this.CheckError();
			if (errorState != ContactFormWindow.ERROR_STATE.NONE)
			{
				this.HandleError(errorState);
				return;
			}
			// Both sub-dialogs are created under this window's grandparent and sorted above this
			// window.
			DalnomexCommonWindowBase w = DalnomexCommonWindowBase.CreateCommonWindow(base.gameObject.transform.parent.parent.gameObject);
			w.SetTitle<DalnomexCommonWindowBase>(Localize.Get("contact.form.send_confirm.title"));
			w.SetMessage<DalnomexCommonWindowBase>(Localize.Get("contact.form.send_confirm.message"));
			w.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, delegate
			{
				this.SetScrollable(true);
				w.Close();
			});
			w.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, delegate
			{
				// The send coroutine runs on this window before the confirm dialog closes.
				base.StartCoroutine(this.Send());
				w.Close();
			});
			this.SetSubWindowSortingOrder(w);
			w.Open();
		}

		private void OnClickCancel()
		{
			this.Close();
		}

		private IEnumerator Send()
		{
			yield break;
		}

		private void HandleError(ContactFormWindow.ERROR_STATE errorState)
		{
			DalnomexCommonWindowBase dalnomexCommonWindowBase = DalnomexCommonWindowBase.CreateCommonWindow(base.gameObject.transform.parent.parent.gameObject);
			switch (errorState)
			{
			case ContactFormWindow.ERROR_STATE.NO_MAIL_ADDRESS:
				dalnomexCommonWindowBase.SetTitle<DalnomexCommonWindowBase>(Localize.Get("error_contact_form_no_mail_address.title"));
				dalnomexCommonWindowBase.SetMessage<DalnomexCommonWindowBase>(Localize.Get("error_contact_form_no_mail_address.message"));
				break;
			case ContactFormWindow.ERROR_STATE.INVALID_MAIL_ADDRESS:
				dalnomexCommonWindowBase.SetTitle<DalnomexCommonWindowBase>(Localize.Get("error_contact_form_invalid_mail_address.title"));
				dalnomexCommonWindowBase.SetMessage<DalnomexCommonWindowBase>(Localize.Get("error_contact_form_invalid_mail_address.message"));
				break;
			case ContactFormWindow.ERROR_STATE.DEFAULT_DETAIL:
				dalnomexCommonWindowBase.SetTitle<DalnomexCommonWindowBase>(Localize.Get("error_contact_form_default_detail.title"));
				dalnomexCommonWindowBase.SetMessage<DalnomexCommonWindowBase>(Localize.Get("error_contact_form_default_detail.message"));
				break;
			case ContactFormWindow.ERROR_STATE.NO_OCCURENCE_TIME:
				dalnomexCommonWindowBase.SetTitle<DalnomexCommonWindowBase>(Localize.Get("error_contact_form_no_occurence_time.title"));
				dalnomexCommonWindowBase.SetMessage<DalnomexCommonWindowBase>(Localize.Get("error_contact_form_no_occurence_time.message"));
				break;
			case ContactFormWindow.ERROR_STATE.NO_FREQUENCY:
				dalnomexCommonWindowBase.SetTitle<DalnomexCommonWindowBase>(Localize.Get("error_contact_form_no_frequency.title"));
				dalnomexCommonWindowBase.SetMessage<DalnomexCommonWindowBase>(Localize.Get("error_contact_form_no_frequency.message"));
				break;
			default:
				dalnomexCommonWindowBase.SetTitle<DalnomexCommonWindowBase>(Localize.Get("error_connect.title"));
				dalnomexCommonWindowBase.SetMessage<DalnomexCommonWindowBase>(Localize.Get("error_connect.message"));
				break;
			}
			dalnomexCommonWindowBase.OnCloseAction = delegate
			{
				this.SetScrollable(true);
			};
			this.SetSubWindowSortingOrder(dalnomexCommonWindowBase);
			dalnomexCommonWindowBase.Open();
		}

		/// <summary>
		/// Every UIPanel under the sub-window's parent gets this window's sorting order plus one;
		/// example: order 10 gives 11. The form cell also uses this for its picker windows.
		/// </summary>
		public void SetSubWindowSortingOrder(DalnomexCommonWindowBase window)
		{
			int sortingOrder = base.GetComponent<UIPanel>().sortingOrder;
			UIPanel[] componentsInChildren = window.transform.parent.GetComponentsInChildren<UIPanel>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				UIPanel uIPanel = componentsInChildren[i];
				uIPanel.sortingOrder = sortingOrder + 1;
			}
		}

		private void SetScrollable(bool scrollable)
		{
			this.DragArea.ScrollEnable = scrollable;
		}

		/// <summary>
		/// Checks stop at the first failure, in this order: address entered, confirmation matches,
		/// detail changed, time filled, frequency changed. Example: an empty address returns
		/// NO_MAIL_ADDRESS even if every other field is blank; a missing content or cell returns
		/// UNKOWN.
		/// </summary>
		private ContactFormWindow.ERROR_STATE CheckError()
		{
			if (this.content == null || this.content.Cell == null)
			{
				return ContactFormWindow.ERROR_STATE.UNKOWN;
			}
			if (!this.content.Cell.IsMailAddressChanged)
			{
				// Logs the cell's object name and the address as typed.
				Debug.Log(this.content.Cell.gameObject.name + ":" + this.content.Cell.MailAddress);
				return ContactFormWindow.ERROR_STATE.NO_MAIL_ADDRESS;
			}
			// Only equality with the confirmation field is checked here, not address format.
			if (!this.content.Cell.IsSameMailAddress)
			{
				return ContactFormWindow.ERROR_STATE.INVALID_MAIL_ADDRESS;
			}
			if (!this.content.Cell.IsDetailChanged)
			{
				return ContactFormWindow.ERROR_STATE.DEFAULT_DETAIL;
			}
			if (!this.content.Cell.IsOccurenceTimeChanged)
			{
				return ContactFormWindow.ERROR_STATE.NO_OCCURENCE_TIME;
			}
			if (!this.content.Cell.IsFrequencyChanged)
			{
				return ContactFormWindow.ERROR_STATE.NO_FREQUENCY;
			}
			return ContactFormWindow.ERROR_STATE.NONE;
		}
	}
}
