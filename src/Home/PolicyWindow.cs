/*
 * PolicyContent lays out a policy button and an optional beta-test policy button, and it lets
 * callers attach click actions to each. PolicyWindow reports IsClosed as true only when _isConfirm
 * is set and _window is null. OpenWindow only sets _isConfirm, so right after it IsClosed is true
 * for as long as no window is assigned. OnCancel closes the current window and shows a small
 * warning whose close button returns to the title scene. ShowPolicyPageCoroutine chooses the
 * beta-test or regular URL and title, closes the window, marks the policy confirmed and then waits
 * for the end of the frame.
 */
using System.Collections;
using TalsaRa;
using UnityEngine;

namespace Home
{
	public class PolicyContent : MonoBehaviourExtend
	{
		[SerializeField] private Transform _contents;
		[SerializeField] private DalnomexButtonBase _betaTestPolicyButton;
		[SerializeField] private DalnomexButtonBase _policyButton;

		public void SetView(bool isBetaTest)
		{
			_betaTestPolicyButton.gameObject.SetActive(isBetaTest);
			// With the beta-test button shown, the policy button moves lower (-185.4 instead of
			// -129) and the contents move up (-18.6 instead of -45) to fit both buttons.
			_policyButton.transform.localPosition = isBetaTest ? new Vector3(0, -185.4f) : new Vector3(0, -129f);
			_contents.localPosition = isBetaTest ? new Vector3(0, -18.6f) : new Vector3(0, -45f);
		}

		public void SetBetaTestPolicyButton(System.Action action)
		{
			_betaTestPolicyButton.onClick = action;
		}

		public void SetPolicyButton(System.Action action)
		{
			_policyButton.onClick = action;
		}
	}

	/// <summary>
	/// ベータテストポリシー確認ウィンドウ
	/// </summary>
	public class PolicyWindow : MonoBehaviourExtend
	{
		[SerializeField]
		private PolicyContent _contentPrefab;

		private DalnomexCommonWindowBase _window;
		private GameObject _parent;
		private bool _isConfirm;

		public bool IsClosed
		{
			get
			{
				// Both conditions are needed: a null window alone does not count as closed until
				// _isConfirm has been set.
				return _window == null && _isConfirm;
			}
		}

		public void OpenWindow(GameObject parent)
		{
			_isConfirm = true;
		}

		public void CloseWindow()
		{
			// _window must already be assigned here; afterwards IsClosed depends only on
			// _isConfirm.
			_window.Close();
			_window = null;
		}

		private void OnCancel()
		{
			_window.Close();

			// The warning window is parented to this component's own GameObject, not to the parent
			// that was given to OpenWindow.
			var w = DalnomexCommonWindowBase.CreateCommonWindow(gameObject);
			w
				.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
				.SetTitle(Localize.Get("tutorial.window.warning.title"))
				.SetMessage(Localize.Get("tutorial.window.policy.message"))
				.AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, () =>
				{
					w.Close();
					DalnomexErrorUtility.ReturnToTitleScene(null);
				})
				.Open();
		}

		private IEnumerator ShowPolicyPageCoroutine(bool isBetaTest)
		{
			string url = isBetaTest ? GameDefine.BETA_TEST_POLICY_URL : GameDefine.USER_POLICY_URL;
			string title = isBetaTest ? Localize.Get("tutorial.window.beta_test_policy_web.title") : Localize.Get("tutorial.window.policy_web.title");
			_window.Close();
			_isConfirm = true;
			yield return new WaitForEndOfFrame();
		}
	}
}
