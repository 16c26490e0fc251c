/*
 * Caches its two required window components, registers as the INFORMATION display and starts
 * hidden. When enabling completes it opens the information window. Closing that window hands off
 * to the SupportPT window's CheckShowOrSkipWindow. Both of that call's callbacks switch to MY_PAGE
 * through SwitchDisplayBlack.
 */
using System.Collections;
using TalsaRa;
using TalsaRa.InvokeExtension;
using Dalnomex;
using Network;
using UnityEngine;

namespace Home.Information
{
	[RequireComponent(typeof(InformationWindow), typeof(SupportPTWindow))]
	public class InformationDisplay : HomeDisplayBase
	{
		private InformationWindow _informationWindow;

		private SupportPTWindow _supportPTWindow;

		public override void OnStart()
		{
			// RequireComponent guarantees both components exist on this object, so these
			// GetComponent calls find them.
			_informationWindow = GetComponent<InformationWindow>();
			_supportPTWindow = GetComponent<SupportPTWindow>();
			RegisterScene(HomeSceneManager.DisplayState.INFORMATION);
			SetActive(false);
		}

		protected override IEnumerator OnHomeEnableStartCoroutine()
		{
			yield break;
		}

		protected override void OnHomeEnableComplete()
		{
			_informationWindow.OpenWindow(base.gameObject);
			_informationWindow.OnCloseWindow = delegate
			{
				_CheckSupportPTWindow();
			};
		}

		protected override IEnumerator OnHomeDisableStartCoroutine()
		{
			yield break;
		}

		private bool _CheckShowSupportWindow()
		{
			if (manager.prevState == HomeSceneManager.DisplayState.NONE || manager.prevState == HomeSceneManager.DisplayState.LOGINBONUS)
			{
				return true;
			}
			return false;
		}

		private void _CheckSupportPTWindow()
		{
			// Both callbacks lead to the same switch, so the flow ends on MY_PAGE whether the
			// support window is shown or skipped.
			_supportPTWindow.CheckShowOrSkipWindow(base.gameObject, delegate
			{
				OnChageToDisplay(HomeSceneManager.DisplayState.MY_PAGE);
			}, delegate
			{
				OnChageToDisplay(HomeSceneManager.DisplayState.MY_PAGE);
			});
		}

		private void OnChageToDisplay(HomeSceneManager.DisplayState targetDisplay)
		{
			manager.SwitchDisplayBlack(targetDisplay);
		}
	}
}
