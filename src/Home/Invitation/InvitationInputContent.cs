/*
 * Input panel for entering an invitation code, loaded from a Resources prefab by Create. Whenever
 * the text is validated or changed, it raises CheckOK with whether the field is non-empty. A host
 * window uses this to enable its OK button. OnSubmit sends the code with
 * InvitationRegisterConnection, guarded by _isBusy so only one request is in flight. On success it
 * shows a popup whose OK invokes OnSuccess.
 */
using System.Collections;
using TalsaRa.InvokeExtension;
using Dalnomex;
using Network;
using Dalnomex.Api;
using UnityEngine;

namespace Home.Invitation
{
	public class InvitationInputContent : TalsaRa.MonoBehaviourExtend
	{
		private static readonly string _PREFAB_PATH = "Prefabs/Window/Invitation/InvitationInputContent";

		[SerializeField]
		private UIInput _idInput;

		/// <summary>
		/// Set on submit and cleared when the request ends, or at once if the field is empty.
		/// Submits while it is set are ignored.
		/// </summary>
		private bool _isBusy;

		private System.Action<bool> _onCheckOK;

		/// <summary>
		/// Subscribers get true when the field holds text and false when it is empty.
		/// </summary>
		public event System.Action<bool> CheckOK
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				_onCheckOK = (System.Action<bool>)global::System.Delegate.Combine(_onCheckOK, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				_onCheckOK = (System.Action<bool>)global::System.Delegate.Remove(_onCheckOK, value);
			}
		}

		public System.Action OnSuccess { get; set; }

		private void Start()
		{
			// Each validated character reports the field's current emptiness and is upper-cased
			// after Utility.InputValidate processes it, so codes are entered in upper case.
			_idInput.onValidate = delegate(string text, int charIndex, char addedChar)
			{
				if (string.IsNullOrEmpty(_idInput.value))
				{
					InvocationHelper.InvokeSafe(_onCheckOK, false);
				}
				else
				{
					InvocationHelper.InvokeSafe(_onCheckOK, true);
				}
				return char.ToUpper(Utility.InputValidate(text, charIndex, addedChar));
			};
			// onChange reports emptiness again after edits that the validator may not see.
			_idInput.onChange.Add(new EventDelegate(delegate
			{
				if (string.IsNullOrEmpty(_idInput.value))
				{
					InvocationHelper.InvokeSafe(_onCheckOK, false);
				}
				else
				{
					InvocationHelper.InvokeSafe(_onCheckOK, true);
				}
			}));
		}

		public static InvitationInputContent Create(GameObject parent)
		{
			// The prefab is instantiated from the Resources path, attached under parent with its
			// local transform and given parent's layer.
			InvitationInputContent invitationInputContent = Object.Instantiate(Resources.Load<InvitationInputContent>(_PREFAB_PATH));
			invitationInputContent.AddChildWithLocalTransform(invitationInputContent.gameObject, parent);
			invitationInputContent.SetLayer(parent.layer);
			return invitationInputContent;
		}

		public void OnSubmit()
		{
			if (!_isBusy)
			{
				_isBusy = true;
				// An empty value reports false and clears _isBusy again, so later submits are not
				// ignored.
				if (string.IsNullOrEmpty(_idInput.value))
				{
					InvocationHelper.InvokeSafe(_onCheckOK, false);
					_isBusy = false;
				}
				else
				{
					InvocationHelper.InvokeSafe(_onCheckOK, true);
					// The value is read at submit time, so later edits do not change the code
					// being sent.
					StartCoroutine(_SubmitInvitationCode(_idInput.value));
				}
			}
		}

		private IEnumerator _SubmitInvitationCode(string invitationCode)
		{
			Debug.Log("SubmitInvitationCode.invitationCode : " + invitationCode);
			// Any non-null response counts as valid; the connection's IsSuccess decides whether
			// the success popup appears.
			Network.InvitationRegisterConnection connection = new Network.InvitationRegisterConnection(invitationCode, delegate(InvitationRegisterResponseDto dto)
			{
				if (dto == null)
				{
					return false;
				}
				return true;
			});
			yield return connection;
			if (connection.IsSuccess)
			{
				_CreateSuccessPopup();
			}
			// _isBusy is cleared whether or not the request succeeded, so the player can submit
			// again after a failure.
			_isBusy = false;
		}

		private void _CreateSuccessPopup()
		{
			DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(TalsaRa.ScreenManager.GetUIRootObject());
			window.SetTitle<DalnomexCommonWindowBase>(Localize.Get("invitation.result_window.success.title")).SetMessage<DalnomexCommonWindowBase>(Localize.Get("invitation.result_window.success.message")).SetWindowSize<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.WindowSize.SIZE_S)
				.AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, delegate
				{
					// The popup closes before OnSuccess runs; the host window then refreshes the
					// display and closes itself.
					window.Close();
					InvocationHelper.InvokeSafe(OnSuccess);
				}).Open();
		}
	}
}
