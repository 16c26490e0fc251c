/*
 * A tall list cell holding a contact form: mail address with confirmation, an occurrence time
 * chosen in picker windows, a frequency from a popup list, and two free-text fields. Its height
 * follows its stretchable widgets each frame. The Is properties let ContactFormWindow validate the
 * form, and MailMessage builds the mail body. While a press or picker is active, it turns off
 * scrolling of the owning window's drag area and restores the prior setting afterwards, so
 * SetWindow must be called before any press or picker.
 */
using System.Collections;

using TalsaRa;

using DG.Tweening;

using UnityEngine;

namespace Home
{
	public class ContactFormRealCell : ListRealCellBase
	{
		/// <summary>
		/// Cell height when every stretchable widget has the height it had in Awake.
		/// </summary>
		private const float DEFAULT_CELL_HEIGHT = 1300f;

		[SerializeField]
		private UIWidget cell;

		[SerializeField]
		private UIWidget container;

		[SerializeField]
		private UILabel labelMailAddressValue;

		[SerializeField]
		private UIInput inputMailAddress;

		[SerializeField]
		private UIInput inputMailAddressConfirm;

		[SerializeField]
		private UIInput inputMonth;

		[SerializeField]
		private UILabel labelMonth;

		[SerializeField]
		private UIInput inputDay;

		[SerializeField]
		private UILabel labelDay;

		[SerializeField]
		private UIInput inputHour;

		[SerializeField]
		private UILabel labelHour;

		[SerializeField]
		private UIInput inputMinute;

		[SerializeField]
		private UILabel labelMinute;

		[SerializeField]
		private DalnomexButtonBase buttonFrequency;

		[SerializeField]
		private UILabel labelFrequency;

		[SerializeField]
		private DalnomexPopupList popupListFrequency;

		[SerializeField]
		private UIInput inputDetail;

		[SerializeField]
		private UIInput inputOtherInput;

		/// <summary>
		/// Widgets whose heights can grow; their summed growth is added to the cell height.
		/// </summary>
		[SerializeField]
		private UIWidget[] stretchWidgets;

		private ContactFormWindow window;

		private string defaultMailAddress;

		private string defaultDetail;

		private string defaultOtherInput;

		private string defaultFrequency;

		private int defaultHeightSum;

		private UIDragScrollView inputDetailView;

		private UIDragScrollView inputOtherInputView;

		/// <summary>
		/// scrollLock is the current lock, lastScrollLock is what LateUpdate last saw, and
		/// ScrollEnable holds the drag area's setting from before the lock.
		/// </summary>
		private bool scrollLock;

		private bool lastScrollLock;

		private bool ScrollEnable;

		/// <summary>
		/// Example: stretch widgets summing to 300 in Awake and 420 now give StretchSize 120 and
		/// Height 1420.
		/// </summary>
		public float Height
		{
			get
			{
				return DEFAULT_CELL_HEIGHT + this.StretchSize;
			}
		}

		public float StretchSize
		{
			get
			{
				return (float)(this.StretchHeightSum - this.defaultHeightSum);
			}
		}

		public int StretchHeightSum
		{
			get
			{
				int sum = 0;
				UIWidget[] array = this.stretchWidgets;
				for (int i = 0; i < array.Length; i++)
				{
					UIWidget uIWidget = array[i];
					sum += uIWidget.height;
				}
				return sum;
			}
		}

		public string MailAddress
		{
			get
			{
				return this.inputMailAddress.value;
			}
		}

		/// <summary>
		/// Fills the localized body template with the detail text, the four time labels, frequency,
		/// other input, user id, OS, device model and game version, in that argument order.
		/// </summary>
		public string MailMessage
		{
			get
			{
				return Localize.Get("contract.mail.body_standalone", new object[]
				{
					this.inputDetail.value,
					this.labelMonth.text,
					this.labelDay.text,
					this.labelHour.text,
					this.labelMinute.text,
					this.labelFrequency.text,
					this.inputOtherInput.value,
					DalnomexMailHelper.MailInfo.UserId,
					DalnomexMailHelper.MailInfo.OperatingSystem,
					DalnomexMailHelper.MailInfo.DeviceModel,
					GameDefine.GetVersion()
				});
			}
		}

		/// <summary>
		/// True only when the field is non-empty and differs from its default; the three checks
		/// below follow the same rule. The default address is empty, so any typed address counts.
		/// </summary>
		public bool IsMailAddressChanged
		{
			get
			{
				return this.inputMailAddress.value.Length > 0 && !this.inputMailAddress.value.Equals(this.defaultMailAddress);
			}
		}

		/// <summary>
		/// Exact, case-sensitive comparison; two empty fields also match.
		/// </summary>
		public bool IsSameMailAddress
		{
			get
			{
				return this.inputMailAddress.value.Equals(this.inputMailAddressConfirm.value);
			}
		}

		public bool IsDetailChanged
		{
			get
			{
				return this.inputDetail.value.Length > 0 && !this.inputDetail.value.Equals(this.defaultDetail);
			}
		}

		public bool IsOtherInputChanged
		{
			get
			{
				return this.inputOtherInput.value.Length > 0 && !this.inputOtherInput.value.Equals(this.defaultOtherInput);
			}
		}

		public bool IsFrequencyChanged
		{
			get
			{
				return this.labelFrequency.text.Length > 0 && !this.labelFrequency.text.Equals(this.defaultFrequency);
			}
		}

		/// <summary>
		/// Only checks that all four labels hold some text; it does not compare them with any
		/// default.
		/// </summary>
		public bool IsOccurenceTimeChanged
		{
			get
			{
				return this.labelMonth.text.Length > 0 && this.labelDay.text.Length > 0 && this.labelHour.text.Length > 0 && this.labelMinute.text.Length > 0;
			}
		}

		private void Awake()
		{
			// Taken before any text is entered, so later growth is measured from the prefab's
			// heights.
			this.defaultHeightSum = this.StretchHeightSum;
			this.buttonFrequency.onClick = new System.Action(this.OnFrequencyClick);
			// Assigning onPress replaces any press handler already on these listeners; every
			// listener under the cell locks window scrolling while pressed.
			UIEventListener[] componentsInChildren = base.GetComponentsInChildren<UIEventListener>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				UIEventListener uIEventListener = componentsInChildren[i];
				uIEventListener.onPress = delegate(GameObject go, bool state)
				{
					if (state)
					{
						this.OnDragStart(go);
					}
					else
					{
						this.OnDragEnd(go);
					}
				};
			}
			this.inputDetailView = this.inputDetail.GetComponent<UIDragScrollView>();
			this.inputOtherInputView = this.inputOtherInput.GetComponent<UIDragScrollView>();
		}

		private void OnDragStart(GameObject go)
		{
			this.WindowScrollLock(true);
		}

		private void OnDragEnd(GameObject go)
		{
			this.WindowScrollLock(false);
		}

		/// <summary>
		/// Locking saves the drag area's current scroll state once; a repeated lock does not
		/// overwrite it. Unlocking clears the flag, and LateUpdate restores the saved state, or
		/// unlocking restores it at once when the lock began in the same frame.
		/// </summary>
		private void WindowScrollLock(bool locked)
		{
			if (locked)
			{
				// A second lock, such as a picker opened during a press, is ignored, and the first
				// unlock releases it; locks are not counted.
				if (!this.scrollLock)
				{
					this.ScrollEnable = this.window.DragArea.ScrollEnable;
					this.window.DragArea.ScrollEnable = false;
					this.scrollLock = true;
				}
			}
			else
			{
				if (this.scrollLock && !this.lastScrollLock)
				{
					this.window.DragArea.ScrollEnable = this.ScrollEnable;
				}
				this.scrollLock = false;
			}
		}

		private void Start()
		{
			this.cell.height = (int)this.Height;
			this.container.height = (int)this.Height;
			this.SetUp();
		}

		private void Update()
		{
			// Re-applied every frame so growth of the stretch widgets reaches the cell and
			// container.
			this.cell.height = (int)this.Height;
			this.container.height = (int)this.Height;
		}

		private void LateUpdate()
		{
			// Scrolling is restored here only when the lock changes from on to off; a lock then
			// unlock within one frame is restored by WindowScrollLock itself.
			if (this.scrollLock != this.lastScrollLock)
			{
				if (!this.scrollLock)
				{
					this.window.DragArea.ScrollEnable = this.ScrollEnable;
				}
				this.lastScrollLock = this.scrollLock;
			}
		}

		private void SetUp()
		{
			this.defaultMailAddress = string.Empty;
			this.inputMailAddress.value = this.defaultMailAddress;
			this.inputMailAddressConfirm.value = this.defaultMailAddress;
			this.inputMailAddress.onValidate = new UIInput.OnValidate(Utility.InputValidateASCII);
			this.inputMailAddressConfirm.onValidate = new UIInput.OnValidate(Utility.InputValidateASCII);
			this.defaultFrequency = Localize.Get("contact.form.frequency_default_value");
			this.labelFrequency.text = this.defaultFrequency;
			this.defaultDetail = Localize.Get("contact.form.detail_default_value");
			this.inputDetail.defaultText = this.defaultDetail;
			// The field's drag-scroll component stays off until the field is selected; while it is
			// selected the window's drag area is disabled, and both swap back on deselect. The
			// other input below is handled the same way.
			this.inputDetailView.enabled = false;
			UIEventListener.Get(this.inputDetail.gameObject).onSelect += delegate(GameObject go, bool select)
			{
				this.inputDetailView.enabled = select;
				this.window.DragArea.enabled = !select;
			};
			this.defaultOtherInput = Localize.Get("contact.form.other_input_default_value");
			this.inputOtherInput.defaultText = this.defaultOtherInput;
			this.inputOtherInputView.enabled = false;
			UIEventListener.Get(this.inputOtherInput.gameObject).onSelect += delegate(GameObject go, bool select)
			{
				this.inputOtherInputView.enabled = select;
				this.window.DragArea.enabled = !select;
			};
		}

		public void SetWindow(ContactFormWindow window)
		{
			this.window = window;
		}

		public void FixCenterPosition()
		{
			// Example: a cell 1300 high puts the container at y 650.
			this.container.transform.localPosition = new Vector3(0f, (float)this.cell.height / 2f, 0f);
		}

		public void OnMonthClick()
		{
			// Each picker opens under the root object, writes the chosen label back, is drawn
			// above this window, and keeps scrolling locked until it closes. The day, hour and
			// minute handlers below differ only in field.
			DrumWindow drumWindow = DrumWindow.CreateMonthWindow(base.transform.root.gameObject, delegate(DrumItem page)
			{
				this.labelMonth.text = page.label;
			});
			this.window.SetSubWindowSortingOrder(drumWindow);
			this.WindowScrollLock(true);
			drumWindow.OnCloseAction = delegate
			{
				this.WindowScrollLock(false);
			};
			drumWindow.Open();
		}

		public void OnDayClick()
		{
			DrumWindow drumWindow = DrumWindow.CreateDayWindow(base.transform.root.gameObject, delegate(DrumItem page)
			{
				this.labelDay.text = page.label;
			});
			this.window.SetSubWindowSortingOrder(drumWindow);
			this.WindowScrollLock(true);
			drumWindow.OnCloseAction = delegate
			{
				this.WindowScrollLock(false);
			};
			drumWindow.Open();
		}

		public void OnHourClick()
		{
			DrumWindow drumWindow = DrumWindow.CreateHourWindow(base.transform.root.gameObject, delegate(DrumItem page)
			{
				this.labelHour.text = page.label;
			});
			this.window.SetSubWindowSortingOrder(drumWindow);
			this.WindowScrollLock(true);
			drumWindow.OnCloseAction = delegate
			{
				this.WindowScrollLock(false);
			};
			drumWindow.Open();
		}

		public void OnMinuteClick()
		{
			DrumWindow drumWindow = DrumWindow.CreateMinuteWindow(base.transform.root.gameObject, delegate(DrumItem page)
			{
				this.labelMinute.text = page.label;
			});
			this.window.SetSubWindowSortingOrder(drumWindow);
			this.WindowScrollLock(true);
			drumWindow.OnCloseAction = delegate
			{
				this.WindowScrollLock(false);
			};
			drumWindow.Open();
		}

		public void OnFrequencyClick()
		{
			string methodName = "DropDownListAdjust";
			this._dragArea.StopCoroutine(methodName);
			this._dragArea.StartCoroutine(methodName);
		}

		/// <summary>
		/// Waits for the popup to open, then computes the drag panel's bottom edge as its center y
		/// divided by its world scale, minus half its view height. If the list's bottom lies lower,
		/// the drag object's local y is tweened over 0.1 s to the gap. Example: bottom -400 and
		/// list bottom -520 move it to y 120.
		/// </summary>
		private IEnumerator DropDownListAdjust()
		{
			yield return new WaitUntil(() => UIPopupList.isOpen);
			UIPanel panel = this.window.DragArea.GetComponent<UIPanel>();
			Vector3 position = panel.transform.position;
			float bottom = position.y / panel.transform.lossyScale.y;
			bottom -= panel.GetViewSize().y / 2f;
			float listBottom = this.popupListFrequency.BottomY;
			if (listBottom < bottom)
			{
				this.window.DragArea.DragObject.transform.DOLocalMoveY(bottom - listBottom, 0.1f, false).SetEase(Ease.InOutQuad);
			}
		}

		public void OnFrequencySelect()
		{
			// The popup's value is used as a localization key, and its text is shown.
			this.labelFrequency.text = Localize.Get(UIPopupList.current.value);
		}
	}
}
