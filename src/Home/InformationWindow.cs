/*
 * Shows notices in a web view popup with the tab strip placed inside it, and keeps the tabs busy
 * while a page loads. Tab taps reload a different URL, and a finished page load clears the busy
 * state. A script result from the page picks the selected tab and the NEW badges. A failed load
 * closes the popup the same way as the close button, and the object destroys itself afterwards
 * only when it was created through CreateInformationWindow.
 */
using UnityEngine;
using TalsaRa;

namespace Home {

	public class InformationWindow : MonoBehaviourExtend {

		private InformationMenu _menuPanel;
		private DalnomexWebView _webViewPopup;
		private bool _autoDestroy;

		public System.Action OnCloseWindow { get; set; }

		public static InformationWindow CreateInformationWindow(GameObject parent, string notice_id = "") {
			var obj = new GameObject("InformationWindow");
			InformationWindow self = obj.AddComponent<InformationWindow>();
			// Windows made here destroy their own GameObject when closed.
			self.OpenWindow(parent, notice_id, true);
			return self;
		}

		public void OpenWindow(GameObject parent, string notice_id = "", bool autoDestroy = false) {
			_autoDestroy = autoDestroy;
			// URL
			if(string.IsNullOrEmpty(notice_id)) {
				_OpenWindow(parent, GameDefine.INFO_TOP_URL);
				return;
			}
			_OpenWindow(parent, GameDefine.INFO_DETAIL_URL + "/" + notice_id);
		}

		private void _OpenWindow(GameObject parent, string url) {
			_webViewPopup = DalnomexWebView.Create(parent, url);
			_webViewPopup.OnLoadSuccess = OnPageLoaded;
			_webViewPopup.OnLoadError = OnPageFailed;
			_webViewPopup.OnEvalJavaScriptFinished = OnEvalJavaScriptFinished;
			_webViewPopup.OnCloseAction = OnCloseAction;
			_webViewPopup.SetTitle(Localize.Get("ui.popup.notice.title")).SetWebViewVerticalInset(72,186).AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, OnClickCloseBtn);
			// The tab strip is parented to the web view's base sprite, so it is laid out within
			// the popup.
			_menuPanel = InformationMenu.Create(_webViewPopup.baseSprite.gameObject);
			_menuPanel.OnClickNoticeBtn = OnClickNoticeBtn;
			_menuPanel.OnClickReportBtn = OnClickBugReportBtn;
			_menuPanel.OnClickPRBtn = OnClickPRBtn;

			// Busy until OnPageLoaded, so the tabs cannot be tapped during the first load.
			SetBusy(true);
			_webViewPopup.Open();
		}

		private void SetBusy(bool isBusy) {
			_menuPanel.SetBusy(isBusy);
		}

		void OnDestroy() {
			// Closes the web view if this object is destroyed while the view is still open; the
			// close button path has already cleared it.
			if(_webViewPopup != null) {
				_webViewPopup.Close();
				_webViewPopup = null;
			}
		}

		private void OnPageLoaded() {
			SetBusy(false);
		}

		private void OnPageFailed() {
			OnClickCloseBtn();
		}

		private void OnCloseAction() {
			// Forwards to OnCloseWindow, which the home menu sets to its own close callback.
			SetBusy(true);
			if(OnCloseWindow != null) {
				OnCloseWindow();
			}
		}

		private void OnClickCloseBtn() {
			_webViewPopup.Close();
			_webViewPopup = null;
			if(_autoDestroy) {
				GameObject.Destroy(this.gameObject);
			}
		}

		// メニューからお知らせを開く
		private void OnClickNoticeBtn() {
			SetBusy(true);
			_webViewPopup.ReloadHTML(GameDefine.INFO_TOP_URL);
		}

		// メニューからバグ報告を開く
		private void OnClickBugReportBtn() {
			SetBusy(true);
			_webViewPopup.ReloadHTML(GameDefine.INFO_BUG_URL);
		}

		// メニューからPRを開く
		private void OnClickPRBtn() {
			SetBusy(true);
			_webViewPopup.ReloadHTML(GameDefine.INFO_PR_URL);
		}

		//===========================
		// Callback
		//===========================

		// jsからの戻り
		private void OnEvalJavaScriptFinished(string result) {
			var resultDto = JsonFx.Json.JsonReader.Deserialize<InformationResultDto>(result);
			// A null result changes nothing. isReport takes priority over isPR, and when neither
			// is set the notice tab is selected. SetMenuType only changes how the tabs look and
			// does not fire the click callbacks, so no reload follows.
			if(resultDto != null) {
				// 表示するメニューを変更
				if(resultDto.isReport) {
					_menuPanel.SetMenuType(InformationMenu.ViewType.BUG_REPORT);
				} else if(resultDto.isPR) {
					_menuPanel.SetMenuType(InformationMenu.ViewType.PR);
				} else {
					_menuPanel.SetMenuType(InformationMenu.ViewType.INFORMATION);
				}
				// タブのNEW!表示状況
				_menuPanel.SetPRNotiActive(resultDto.hasNewPR);
				_menuPanel.SetBugReportNotiActive(resultDto.hasNewReport);
			}
		}
	}

	public class InformationResultDto {
		public string result;
		public bool isReport;
		public bool isPR;
		public bool hasNewPR;
		public bool hasNewReport;
	}
}
