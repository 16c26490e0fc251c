/*
 * Debug panel on the title screen. It shows a version line, the API and HTML hosts, and the device
 * id and user token once CAB is initialised. It also offers two ways to open the server's user
 * debug page: an in-app web view or the external browser. Both use a URL carrying the network auth
 * credentials and the user token. SetTitleManager must be called before the CheckCAB coroutine
 * first runs, because that coroutine reads _title.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System;

using TalsaRa;
using CAB;
using Network;
using DebugUtil;
using Dalnomex.Api;

namespace Title
{
	public class DebugTitlePanel : MonoBehaviourExtend
	{
		[SerializeField] UILabel _titleLabel;
		[SerializeField] UIInput _deviceIDInput;
		[SerializeField] UIInput _userTokenInput;
		[SerializeField] UILabel _htmlHostLabel;
		[SerializeField] UIPopupList _apiHostPopup;

        [SerializeField] UIPopupList _evviviaVersionPopup;

        [SerializeField] UISprite _userDebugButton;
		[SerializeField] UISprite _userDebugAtBrowserButton;

		private TitleManager _title;
		DalnomexWebView _userDebugWindow;

		DalnomexCommonWindowBase _apiWindow;

        void Start ()
		{
			{ // Version
				StringBuilder sb = new StringBuilder ();
				sb.Append (" ver:");
				sb.Append (ProjectDefine.BUNDLE_VERSION);
				sb.Append (" ");
				sb.Append ("Android");
				sb.Append ("@");
				sb.Append (Application.unityVersion);
                _titleLabel.text = sb.ToString ();
            }

			{ // API Host
				OnHtmlHostChange ();
				// The popup is limited to the single configured host.
				_apiHostPopup.items = new List<string>{ GameDefine.API_HOST };
				_apiHostPopup.value = GameDefine.API_HOST;
			}

			{ // User Debug
                UIEventListener.Get (_userDebugButton.gameObject).onClick = OnUserDebug;
                UIEventListener.Get (_userDebugAtBrowserButton.gameObject).onClick = OnUserDebugAtBrowser;
			}
			
			this.StartCoroutine(CheckCAB());
		}

		IEnumerator CheckCAB ()
		{
			// Polls once per frame. The inputs are filled from SybeVik only after the title
			// manager reports that CAB is initialised.
			while (!_title.CABInitialized) 
			{
				yield return null;
			}
			_deviceIDInput.value = SybeVik.DeviceId;
			_userTokenInput.value = SybeVik.UserToken;
		}
		
		public void SetTitleManager (TitleManager title)
		{
			_title = title;
		}

		public void OnHtmlHostChange ()
		{
			_htmlHostLabel.text = GameDefine.HTML_HOST;
		}
		
		public void OnAPIHost ()
		{
		}

		public void OnEvviviaVersion ()
		{
        }


		public void OnUserDebug (GameObject go)
		{
			// Only one web view is open at a time. The close button clears the field, which allows
			// the window to be opened again.
			if (_userDebugWindow != null) {
				return;
			}

			string token = SybeVik.UserToken;
			// Without a token there is no debug URL to build, so nothing opens.
			if (string.IsNullOrEmpty (token)) {
				return;
			}

			_userDebugWindow = DalnomexWebView.Create (this.gameObject, GetDebugURL (token));
			_userDebugWindow.SetTitle<DalnomexWebView> ("User Debug")
				.SetWebViewVerticalInset ()
				.AddButton<DalnomexWebView> (DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, () =>
				{
					_userDebugWindow.Close ();
					_userDebugWindow = null;
				})
				.Open ();
		}

		public void OnUserDebugAtBrowser (GameObject go)
		{
			string token = SybeVik.UserToken;
			if (string.IsNullOrEmpty (token)) {
				return;
			}
			Application.OpenURL (GetDebugURL (token));
		}

		private string GetDebugURL (string token)
		{
			string url = GameDefine.API_HOST;
			int index = url.IndexOf ("//");
			url = url.Insert (index + "//".Length, GameDefine.GetNetworkAuthUser () + ":" + GameDefine.GetNetworkAuthPassword () + "@");
			return url + "/debug?token=" + token;
		}
	}
}
