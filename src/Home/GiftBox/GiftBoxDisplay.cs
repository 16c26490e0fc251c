/*
 * Registers itself as the GIFT_BOX display and starts hidden. When shown, it initializes its
 * GiftBoxWindow, then places that window's buttons at the home UI's center and right button
 * positions. When hidden, it closes all of the window's windows. Input toggling starts or stops
 * the window's scrolling.
 */
using System.Collections;
using UnityEngine;

namespace Home.GiftBox
{
	public class GiftBoxDisplay : HomeDisplayBase
	{
		[SerializeField]
		private GiftBoxWindow _baseWindow;

		public bool busy { get; private set; }

		public override void OnStart()
		{
			RegisterScene(HomeSceneManager.DisplayState.GIFT_BOX);
			SetActive(false);
		}

		protected override IEnumerator OnHomeEnableStartCoroutine()
		{
			this.SetActive(true);
			yield return StartCoroutine(InitBaseWindow());
		}

		protected override void OnHomeEnableComplete()
		{
			// This runs only after the enable coroutine finishes, so the back-key binding is made
			// once the window is initialized.
			DalnomexAndroidBackKey.CreateKeyBindObjectHome(gameObject, manager);
		}

		protected override IEnumerator OnHomeDisableStartCoroutine()
		{
			_baseWindow.AllCloseWindow();
			yield break;
		}

		protected override void OnHomeDisableComplete()
		{
		}

		public override void SetEnableInputAction(bool enable)
		{
			if (enable)
			{
				_baseWindow.StartScroll();
			}
			else
			{
				_baseWindow.StopScroll();
			}
		}

		private IEnumerator InitBaseWindow()
		{
			yield return StartCoroutine(_baseWindow.Initialize());
			// The button positions are read after Initialize completes, so the adjustment applies
			// to a window that is already built.
			_baseWindow.AdjustCenterAndRightButtonPosition(base.manager.ui.GetCenterBtnPosition(), base.manager.ui.GetRightBtnPosition());
		}

		/// <summary>
		/// The display itself never reads or sets busy; other code sets it with SetBusy and reads
		/// the public getter.
		/// </summary>
		public void SetBusy(bool busy)
		{
			this.busy = busy;
		}
	}
}
