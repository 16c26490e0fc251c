/*
 * Wraps a name input field. Start installs the validator and clears the text, and OnSubmit tells
 * the registered callback whether the field is non-empty.
 */
using TalsaRa;
using UnityEngine;

namespace Home
{
	/// <summary>
	/// 名前変更ウィンドウコンテント
	/// </summary>
	public class TutorialNameChangeContent : MonoBehaviourExtend
	{
		[SerializeField] private UIInput _nameInput;

		public string InputValue
		{
			get
			{
				return _nameInput.value;
			}
			set
			{
				_nameInput.value = value;
			}
		}

		private void Start()
		{
			_nameInput.onValidate = Utility.InputValidate;
			// This clears any value set on the field before Start runs.
			InputValue = string.Empty;
		}

		private System.Action<bool> _onSubmit;
		public void SetNameInputOnSubmit(System.Action<bool> action)
		{
			_onSubmit = action;
		}

		public void OnSubmit()
		{
			if (_onSubmit != null)
			{
				// Whitespace-only input counts as non-empty here; when no callback is registered,
				// submitting does nothing.
				_onSubmit(!string.IsNullOrEmpty(InputValue));
			}
		}
	}
}
