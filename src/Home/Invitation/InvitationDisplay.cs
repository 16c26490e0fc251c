/*
 * Shows the player's invitation ID, invitation count and a banner, and lets the player share or
 * copy a template message or enter someone else's code. Enabling runs _Initialize, which fetches
 * invitation info, starts the banner load, fetches registration status and then lays out the UI.
 * Each share button first opens a confirmation popup. The Facebook path adds a copy step before a
 * second confirmation. After a code is registered through InvitationInputWindow, _DisplayUpdate
 * fetches the info and status again and rebuilds the UI. The banner texture is owned here and
 * destroyed on disable or destruction.
 */
using System.Collections;
using TalsaRa.InvokeExtension;
using Dalnomex;
using Network;
using Dalnomex.Api;
using UnityEngine;

namespace Home.Invitation
{
	[RequireComponent(typeof(InvitationInputWindow))]
	public class InvitationDisplay : HomeDisplayBase
	{
		/// <summary>
		/// Alpha for the input button once a code is registered; ENABLE_ALPHA restores full opacity
		/// when none is.
		/// </summary>
		private const float DISABLE_ALPHA = 0.3f;

		private const float ENABLE_ALPHA = 1f;

		private const int BANNER_TEXTURE_WIDTH = 524;

		private const int BANNER_TEXTURE_HEIGHT = 170;

		[SerializeField]
		private UISprite _containerImg;

		[SerializeField]
		private UIWidget _invitationIconGroup;

		[SerializeField]
		private DalnomexButtonBase _twitterBtn;

		[SerializeField]
		private DalnomexButtonBase _lineBtn;

		[SerializeField]
		private DalnomexButtonBase _facebookBtn;

		[SerializeField]
		private UITexture _bannerTex;

		[SerializeField]
		private DalnomexButtonBase _invitationInputBtn;

		[SerializeField]
		private UILabel _myInvitationIDLbl;

		[SerializeField]
		private UILabel _myInvitationIDValLbl;

		[SerializeField]
		private UILabel _invitationCountLbl;

		[SerializeField]
		private DalnomexButtonBase _copyBtn;

		[SerializeField]
		private UILabel _alreadyInputLbl;

		[SerializeField]
		private UILabel _noticeLbl;

		[SerializeField]
		private UILabel _alreadyInputNoticeLbl;

		/// <summary>
		/// Holds the banner texture currently shown. It is replaced in _UpdateBannerTexture and
		/// destroyed through _ReleaseBannerTexture.
		/// </summary>
		private Texture2D _tex;

		private InvitationInfo _invitationInfo;

		/// <summary>
		/// Filled from the registration-status request; reset to false if that request does not
		/// succeed.
		/// </summary>
		private bool alreadyRegistered;

		/// <summary>
		/// The container's bottom anchor as set up in the prefab, captured once so _UpdateUI can
		/// start each layout from the same base.
		/// </summary>
		private int defaultContainerBottomAnchorSize;

		public override void OnStart()
		{
			_invitationInputBtn.onClick = _OnClickInvitationInputBtn;
			_twitterBtn.onClick = _OnClickTwitterBtn;
			_lineBtn.onClick = _OnClickLineBtn;
			_facebookBtn.onClick = _OnClickFacebookBtn;
			_copyBtn.onClick = _OnClickCopyBtn;
			_tex = null;
			RegisterScene(HomeSceneManager.DisplayState.INVITATION);
			SetActive(false);
			// This is captured before any _UpdateUI call changes the anchor, so the stored value
			// is the unmodified one.
			defaultContainerBottomAnchorSize = _containerImg.bottomAnchor.absolute;
		}

		protected override IEnumerator OnHomeEnableStartCoroutine()
		{
			yield return StartCoroutine(_Initialize());
		}

		protected override void OnHomeEnableComplete()
		{
		}

		protected override IEnumerator OnHomeDisableStartCoroutine()
		{
			yield break;
		}

		protected override void OnHomeDisableComplete()
		{
			// The banner texture is destroyed every time the display is hidden; the next opening
			// loads it again.
			_ReleaseBannerTexture();
		}

		private void OnDestroy()
		{
			// Also releases the texture if the object is destroyed without being disabled first.
			_ReleaseBannerTexture();
		}

		private void _OnClickInvitationInputBtn()
		{
			// The window calls _DisplayUpdate only after a code registers successfully, so the
			// counts and registered state shown here are refreshed.
			InvitationInputWindow invitationInputWindow = InvitationInputWindow.ShowWindow(base.gameObject);
			invitationInputWindow.OnDisplayUpdate = _DisplayUpdate;
		}

		private void _OnClickTwitterBtn()
		{
			Debug.Log("OnClickTwitter");
			_CreateSnsConfirmPopup(Localize.Get("invitation.sns_icon.twitter"), delegate
			{
				// The message is posted only after the player presses OK in the confirmation
				// popup.
				_ExecuteSocialConnector(SocialConnector.ServiceType.TWITTER, _GenerateTemplateBody());
			});
		}

		private void _OnClickLineBtn()
		{
			Debug.Log("OnClickLine");
			_CreateSnsConfirmPopup(Localize.Get("invitation.sns_icon.line"), delegate
			{
				// Only the LINE message is URL-escaped before posting; the other services get the
				// raw template body.
				_ExecuteSocialConnector(SocialConnector.ServiceType.LINE, _EscapeMessageBody(_GenerateTemplateBody()));
			});
		}

		private void _OnClickFacebookBtn()
		{
			Debug.Log("OnClickFacebook");
			// Facebook goes through two popups. The first copies the template text, and the second
			// confirms before posting.
			_CreateFacebookConfirmPopup(delegate
			{
				_ExecuteSocialConnector(SocialConnector.ServiceType.FACEBOOK, _GenerateTemplateBody());
			});
		}

		private void _OnClickCopyBtn()
		{
			Debug.Log("OnClickCopyBtn");
			// The invitation ID is assigned to UniCopipe.Value, then a single-OK popup confirms
			// it.
			UniCopipe.Value = _invitationInfo.invitationId;
			DalnomexCommonWindowBase confirmPopup = DalnomexCommonWindowBase.CreateCommonWindow(TalsaRa.ScreenManager.GetUIRootObject());
			confirmPopup.isShowCloseButton = false;
			confirmPopup.SetTitle<DalnomexCommonWindowBase>(Localize.Get("invitation.invitation_id.copy.title")).AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, delegate
			{
				confirmPopup.Close();
			}).SetMessage<DalnomexCommonWindowBase>(Localize.Get("invitation.invitation_id.copy.message")).SetWindowSize<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.WindowSize.SIZE_S).Open();
		}

		private void _CreateFacebookConfirmPopup(System.Action okAction)
		{
			DalnomexCommonWindowBase confirmPopup = DalnomexCommonWindowBase.CreateCommonWindow(TalsaRa.ScreenManager.GetUIRootObject());
			confirmPopup.isShowCloseButton = false;
			confirmPopup.SetTitle<DalnomexCommonWindowBase>(Localize.Get("invitation.invitation_id.copy.title")).AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, delegate
			{
				confirmPopup.Close();
			}).AddButton<DalnomexCommonWindowBase>(_CreateCopyButton(confirmPopup, Localize.Get("invitation.facebook.confirm_window.copy.button"), delegate
			{
				// The template text is copied first. The follow-up popup opens next, and only then
				// does this popup close.
				UniCopipe.Value = _GenerateTemplateBody();
				_CreateFacebookCopyConfirmPopup(okAction);
				confirmPopup.Close();
			})).SetMessage<DalnomexCommonWindowBase>(Localize.Get("invitation.facebook.confirm_window.message")).SetWindowSize<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.WindowSize.SIZE_S).Open();
		}

		private DalnomexWindowButton _CreateCopyButton(DalnomexCommonWindowBase window, string useBtnName, System.Action onClick)
		{
			// Builds a cyan button for the right slot of a two-button window, which is then added
			// beside the cancel button.
			DalnomexWindowButton dalnomexWindowButton = DalnomexWindowButton.CreateWindowButton(window.gameObject);
			dalnomexWindowButton.SetButtonColor(DalnomexWindowButton.ButtonColor.CYAN);
			dalnomexWindowButton.Setup(window.baseSprite.cachedTransform, DalnomexWindowButton.ButtonSide.DOUBLE_RIGHT, useBtnName, onClick);
			return dalnomexWindowButton;
		}

		private void _CreateFacebookCopyConfirmPopup(System.Action okAction)
		{
			DalnomexCommonWindowBase copyConfirmPopup = DalnomexCommonWindowBase.CreateCommonWindow(TalsaRa.ScreenManager.GetUIRootObject());
			// Delegates are immutable, so += makes a new delegate that runs the caller's action
			// first and then closes this popup; the caller's delegate is unchanged.
			okAction += delegate
			{
				copyConfirmPopup.Close();
			};
			copyConfirmPopup.isShowCloseButton = false;
			copyConfirmPopup.SetTitle<DalnomexCommonWindowBase>(Localize.Get("invitation.facebook.copy_confirm_window.title")).AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, delegate
			{
				copyConfirmPopup.Close();
			}).AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, delegate
			{
				// OK runs the combined action, which posts and then closes the popup. Cancel only
				// closes it.
				InvocationHelper.InvokeSafe(okAction);
			}).SetMessage<DalnomexCommonWindowBase>(Localize.Get("invitation.facebook.copy_confirm_window.message")).SetWindowSize<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.WindowSize.SIZE_S).Open();
		}

		private void _CreateSnsConfirmPopup(string localizeSnsName, System.Action okAction)
		{
			DalnomexCommonWindowBase confirmPopup = DalnomexCommonWindowBase.CreateCommonWindow(TalsaRa.ScreenManager.GetUIRootObject());
			// Pressing OK runs the post action first, then closes this popup.
			okAction += delegate
			{
				confirmPopup.Close();
			};
			confirmPopup.isShowCloseButton = false;
			confirmPopup.SetTitle<DalnomexCommonWindowBase>(Localize.Get("invitation.sns_confirm_window.title")).AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, delegate
			{
				confirmPopup.Close();
			}).AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, okAction).SetMessage<DalnomexCommonWindowBase>(Localize.Get("invitation.sns_confirm_window.message", localizeSnsName)).Open();
		}

		private void _ExecuteSocialConnector(SocialConnector.ServiceType type, string message, string url)
		{
			Debug.Log("ExecuteSocialConnector");
			SocialConnector.PostMessage(type, message, url);
		}

		private void _ExecuteSocialConnector(SocialConnector.ServiceType type, string message)
		{
			Debug.Log("ExecuteSocialConnector");
			SocialConnector.PostMessage(type, message);
		}

		/// <summary>
		/// The UI is laid out only after both requests finish. The banner may still be loading at
		/// that point.
		/// </summary>
		private IEnumerator _Initialize()
		{
			yield return StartCoroutine(_FetchInvitationGet());
			// _invitationInfo is only ever assigned, never cleared. So this stops only if no
			// invitation fetch has succeeded since the component was created, and then the UI is
			// left unlaid.
			if (_invitationInfo == null)
			{
				yield break;
			}
			// _LoadBanner returns at once because it starts the image load without waiting, so the
			// registration request runs while the image downloads.
			yield return StartCoroutine(_LoadBanner());
			yield return StartCoroutine(_FetchRegistrationStatus());
			_UpdateUI();
		}

		/// <summary>
		/// Both branches set absolute offsets rather than adjusting them, apart from the container,
		/// which is reset first. So repeated calls give the same layout.
		/// </summary>
		private void _UpdateUI()
		{
			_myInvitationIDLbl.text = Localize.Get("invitation.main.invitation_id.message");
			_myInvitationIDValLbl.text = _invitationInfo.invitationId;
			_invitationCountLbl.text = Localize.Get("invitation.main.invitation_count.message", _invitationInfo.invitationCount);
			_alreadyInputLbl.text = Localize.Get("invitation.input_window.alreay_input");
			_noticeLbl.text = Localize.Get("invitation.input_window.notice");
			// Without this reset the -10 below would stack on each refresh. For example, a default
			// of 20 becomes 10 on every call, not 10 then 0.
			_containerImg.bottomAnchor.absolute = defaultContainerBottomAnchorSize;
			if (alreadyRegistered)
			{
				// Registered layout: the container is 10 shorter, the notice label gets space (-25
				// to -5), and the input button is disabled, dimmed and placed at -67 to -11.
				_containerImg.bottomAnchor.absolute -= 10;
				_alreadyInputNoticeLbl.bottomAnchor.absolute = -25;
				_alreadyInputNoticeLbl.topAnchor.absolute = -5;
				_invitationInputBtn.Disable();
				global::UIWidget component = _invitationInputBtn.GetComponent<global::UIWidget>();
				component.alpha = DISABLE_ALPHA;
				component.bottomAnchor.absolute = -67;
				component.topAnchor.absolute = -11;
			}
			else
			{
				// Unregistered layout: the notice label collapses to zero height, and the button
				// is enabled, fully opaque and placed at -83 to -27.
				_alreadyInputNoticeLbl.bottomAnchor.absolute = 0;
				_alreadyInputNoticeLbl.topAnchor.absolute = 0;
				_invitationInputBtn.Enabled();
				global::UIWidget component2 = _invitationInputBtn.GetComponent<global::UIWidget>();
				component2.alpha = ENABLE_ALPHA;
				component2.bottomAnchor.absolute = -83;
				component2.topAnchor.absolute = -27;
			}
			_alreadyInputLbl.gameObject.SetActive(alreadyRegistered);
		}

		private IEnumerator _LoadBanner()
		{
			if (_invitationInfo.BannerList != null && _invitationInfo.BannerList.Count > 0)
			{
				// Only the first banner in the list is loaded; with a null or empty list the
				// banner texture is left as it is.
				StartCoroutine(DalnomexBannerUtility.LoadImage(_invitationInfo.BannerList[0].imagePath, _UpdateBannerTexture));
			}
			yield break;
		}

		private void _UpdateBannerTexture(Texture2D texture, bool success)
		{
			// Any earlier texture is destroyed before the new one is stored, so at most one banner
			// texture is held. The success flag is not checked.
			if (_tex != null)
			{
				_ReleaseBannerTexture();
			}
			_tex = texture;
			_bannerTex.mainTexture = _tex;
		}

		private void _ReleaseBannerTexture()
		{
			TalsaRa.MonoBehaviourExtend.DestroyImmediateAndReleaseReference(ref _tex);
		}

		private IEnumerator _FetchRegistrationStatus()
		{
			// The callback rejects a null response. A non-null one stores its already_registered
			// value.
			Network.InvitationGetRegistrationStatusConnection connection = new Network.InvitationGetRegistrationStatusConnection(delegate(InvitationGetRegistrationStatusResponseDto status)
			{
				if (status == null)
				{
					return false;
				}
				alreadyRegistered = status.already_registered;
				return true;
			});
			yield return connection;
			// If the request does not succeed, the display treats the player as not registered,
			// which leaves the input button enabled.
			if (!connection.IsSuccess)
			{
				alreadyRegistered = false;
			}
		}

		private IEnumerator _FetchInvitationGet()
		{
			// _invitationInfo is replaced only when a non-null response arrives; otherwise the
			// previous value stays.
			Network.InvitationGetConnection connection = new Network.InvitationGetConnection(delegate(InvitationGetResponseDto dto)
			{
				if (dto == null)
				{
					return false;
				}
				_UpdateInvitationInfo(dto);
				return true;
			});
			yield return connection;
		}

		private void _UpdateInvitationInfo(InvitationGetResponseDto dto)
		{
			_invitationInfo = new InvitationInfo(dto);
		}

		private string _EscapeMessageBody(string body)
		{
			return WWW.EscapeURL(body).Replace("+", "%20");
		}

		private string _GenerateTemplateBody()
		{
			string text = Localize.Get("invitation.sns.template.message", _invitationInfo.invitationId, GameDefine.OfficialSiteURL);
			return _ConvertNewLine(text);
		}

		private string _ConvertNewLine(string text)
		{
			// Turns the two-character sequence backslash-n from the localized text into real line
			// breaks. For example, "Hi\\nThere" becomes two lines.
			return text.Replace("\\n", "\n");
		}

		private void _DisplayUpdate()
		{
			StartCoroutine(__DisplayUpdate());
		}

		/// <summary>
		/// The refresh fetches the info and status again but not the banner, then lays out the UI.
		/// </summary>
		private IEnumerator __DisplayUpdate()
		{
			yield return StartCoroutine(_FetchInvitationGet());
			yield return StartCoroutine(_FetchRegistrationStatus());
			_UpdateUI();
		}
	}
}
