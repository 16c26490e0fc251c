/*
 * Runs the home screen's login bonus presentation, one bonus type at a time. Initialize builds a
 * param per bonus type, and StartAnimation picks the first unplayed one, fills in the labels and
 * reward thumbnails, and plays three Spine animations together. The body animation's Start event
 * reveals the renderers and moves the light and stamp onto today's slot; its Complete event opens
 * a reward popup. Closing that popup calls the onChangeLoginbonusType callback, which lets the
 * caller call StartAnimation again. Once no unplayed type is left, control passes to the
 * onChangeToInformationDisplay callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;
using TalsaRa.InvokeExtension;
using Spine.Unity;
using Dalnomex.Api;
using Network;
using GameEnum;

namespace Home.Loginbonus {
	public class LoginbonusContainer : TalsaRa.MonoBehaviourExtend {
		private static readonly string COMMON_SPINE_ANIMATION_NAME = "animation";
		private static readonly string LOGINBONUS_VOICE_ID = "mel";
		private const int ZERO_BASE_INDEXING = 1;
		private const float POPUP_APPEAR_COMPLETE = 1.0f;
		/// <summary>
		/// Maps each bonus type to the body animation name passed to SetAnimation. EVENT has an
		/// entry, but EVENT data is filtered out before this map is read.
		/// </summary>
		private Dictionary<GameEnum.LoginBonusType, string> _loginbonusTypeSpineDict = new Dictionary<GameEnum.LoginBonusType, string>() {
			{ GameEnum.LoginBonusType.NORMAL, "normal"},
			{ GameEnum.LoginBonusType.BEGINNER, "begginer"},
			{ GameEnum.LoginBonusType.EVENT, "event"},
		};

		[SerializeField] private LoginbonusDisplay _loginDisplay = null;
		[SerializeField] private LoginbonusGetContent _loginbonusGetContentPrefab = null;
		[SerializeField] private LoginbonusGetBannerContent _loginbonusGetBannerContentPrefab = null;

		[SerializeField] private SkeletonAnimation _lightAnim = null;
		[SerializeField] private SkeletonAnimation _stampAnim = null;
		[SerializeField] private SkeletonAnimation _bodyAnim = null;

		[SerializeField] private List<UIWidget> _rewardWigets;
		[SerializeField] private List<GameObject> _receivedStamp;

		[SerializeField] private UILabel _dayValLbl = null;
		[SerializeField] private UILabel _dayLbl = null;
		[SerializeField] private UILabel _noticeLbl = null;
		[SerializeField] private UIWidget _popupWidget = null;

		/// <summary>
		/// Holds one entry per non-EVENT bonus type. It is empty, not null, when the API reports no
		/// bonus.
		/// </summary>
		private Dictionary<GameEnum.LoginBonusType, LoginbonusParam> _loginbonusParams = null;
		/// <summary>
		/// Stays null when there is no login bonus, because it is only built after the API data
		/// passes its checks.
		/// </summary>
		private LoginbonusParts _loginbonusParts = null;

		private enum LoginbonusPartsAnimType {
			LIGHT,
			STAMP,
			BODY,
		}

		private class LoginbonusParam {
			public GameEnum.LoginBonusType loginbonusType { get; set; }
			public Network.LoginbonusTypeInfo loginbonusTypeInfo { get; set; }
			public string loginbonusSpineName { get; set; }
            public bool isPlayedLoginBonus { get; set; }
		}

		private class LoginbonusParts {
			public Tuple<string, string> dayList { get; set; }
			public Dictionary<LoginbonusPartsAnimType, SkeletonAnimation> animationDict { get; set; }
			public List<UIWidget> thumbWidgetList { get; set; }
			public List<GameObject> receivedStampList { get; set; }
		}
		
		private GameEnum.LoginBonusType _currentLoginbonusType;
		private System.Action onChangeLoginbonusType;
		private System.Action onChangeToInformationDisplay;

		public bool IsAnimating { get; private set; }

		public bool IsInitialized { get; private set; }

        /// <summary>
        /// True only when params exist and at least one of them is not yet flagged as played.
        /// </summary>
        public bool CanPlayLoginbonus {
			get {
				if(_loginbonusParams == null || _loginbonusParams.Count <= 0) {
					return false;
				}
				var param = TryGetNotPlayLoginbonusParam();
				if(param == null) {
					return false;
				}
				return true;
			}
		}

		private void OnDestory() {
			_UnsubscribeSpineEvent();
		}

		private void OnDisable() {
			_UnsubscribeSpineEvent();
		}

		/// <summary>
		/// The callbacks are stored before _Initialize runs, because _CheckPrecondition may fire
		/// onChangeToInformationDisplay right away when there is nothing to play. The Spine
		/// renderers are then hidden until the body animation's Start event shows them.
		/// </summary>
		public void Initialize(System.Action onChangeLoginbonusType, System.Action onChangeToInformationDisplay) {
			gameObject.SetActive(true);
			IsAnimating = false;
			_RegisterOnChangeLoginbonusType(onChangeLoginbonusType);
			_RegisterOnChangeToInformationDisplay(onChangeToInformationDisplay);
			_Initialize();
			_ActiveSpineAnimation(false);
			IsInitialized = true;
        }

        /// <summary>
        /// Called once for each bonus type. Each call marks the chosen param as played, so the next
        /// call moves on to the next type and finally falls through to the information display.
        /// </summary>
        public void StartAnimation() {
			var nextParam = TryGetNotPlayLoginbonusParam();
			if(nextParam == null || !CanPlayLoginbonus) {
				IsAnimating = false;
				_ChangeToInformationDisplay();
				return;
			}
            // Subscribes before the animations are set, so the body track's Start and Complete
            // events reach _OnStartAnimation and _OnCompleteAnimation.
            _SubscribeSpineEvent();
			_UpdateLoginbonusType(nextParam.loginbonusType);
			_PrepareStartAnimation();
			_StartSpineAnimation();
			_loginDisplay.RegisterSkipAction(_OnSkip);
			IsAnimating = true;
            // flag loginbonus played
            nextParam.isPlayedLoginBonus = true;
		}

		/// <summary>
		/// Rebuilds the card for the current type: the day number, the localized day and notice
		/// texts, cleared stamps, and fresh thumbnails. Old thumbnail controllers are destroyed
		/// first so thumbnails do not pile up across types.
		/// </summary>
		private void _PrepareStartAnimation() {
			LoginbonusParam param;
			if(_loginbonusParams.TryGetValue(_currentLoginbonusType, out param)) {
				_dayValLbl.text = param.loginbonusTypeInfo.day.ToString();
				// Indexing the day map throws for a type it lacks; only NORMAL and BEGINNER are
				// present.
				_loginbonusParts.dayList = _GetLoginbonusDayDic()[param.loginbonusType];
				_dayLbl.text = _loginbonusParts.dayList.Item1;
				_noticeLbl.text = _loginbonusParts.dayList.Item2;
				_loginbonusParts.receivedStampList.ForEach((GameObject stampGO) => {
					stampGO.SetActive(false);
				});
				_loginbonusParts.thumbWidgetList.ForEach((UIWidget widget) => {
					foreach (Transform child in widget.transform) {
						var controller = child.GetComponent<DalnomexThumbnailController>();
						if (controller != null) {
							GameObject.Destroy(controller.gameObject);
						}
					}
				});
				_CreateBonusListThumbnail(param);
			}
		}

		/// <summary>
		/// Returns the first unplayed param in the dictionary's enumeration order, or null when all
		/// are played.
		/// </summary>
		private LoginbonusParam TryGetNotPlayLoginbonusParam() {
			foreach(var kv in _loginbonusParams) {
				if(!kv.Value.isPlayedLoginBonus) {
					return kv.Value;
				}
			}
			return null;
		}

		/// <summary>
		/// Waits POPUP_APPEAR_COMPLETE seconds, then puts the light and stamp on today's thumbnail
		/// widget. Day is 1-based, so day 3 uses thumbWidgetList[2].
		/// </summary>
		private IEnumerator _MoveToTargetStampAndLight() {
			yield return new WaitForSeconds(POPUP_APPEAR_COMPLETE);
			LoginbonusParam loginbonusParam;
			_loginbonusParams.TryGetValue(_currentLoginbonusType, out loginbonusParam);
			var day = loginbonusParam.loginbonusTypeInfo.day;
			var todayTargetPosition = _loginbonusParts.thumbWidgetList[day - 1].transform.position;
			_loginbonusParts.animationDict[LoginbonusPartsAnimType.LIGHT].transform.position = todayTargetPosition;
			_loginbonusParts.animationDict[LoginbonusPartsAnimType.STAMP].transform.position = todayTargetPosition;
		}

		/// <summary>
		/// Clears animation names, restores a time scale of 1 (undoing a skip), and destroys the
		/// thumbnails. It reads _loginbonusParts, which is built only when bonus data existed.
		/// </summary>
		public void Reset() {
			foreach (var kv in _loginbonusParts.animationDict) {
				kv.Value.AnimationName = null;
				kv.Value.timeScale = 1.0f;
			}
			_loginbonusParts.thumbWidgetList.ForEach((UIWidget widget) => {
				foreach (Transform child in widget.transform) {
					var controller = child.GetComponent<DalnomexThumbnailController>();
					if (controller != null) {
						GameObject.Destroy(controller.gameObject);
					}
				}
			});
			// ログインボーナスが全てリセットされるステップでもう１度だけ演出が流れることへの対応
			_UnsubscribeSpineEvent();
		}

		private Coroutine _stampSECoroutine;

		private void _RegisterOnChangeLoginbonusType(System.Action onChangeLoginbonusType) {
			this.onChangeLoginbonusType = onChangeLoginbonusType;
		}

		private void _RegisterOnChangeToInformationDisplay(System.Action onChangeToInformationDisplay) {
			this.onChangeToInformationDisplay = onChangeToInformationDisplay;
		}

		/// <summary>
		/// Removes itself first so one playback opens only one popup. Passing _NextAnimation as
		/// onClose chains the next bonus type after the popup closes.
		/// </summary>
		private void _OnCompleteAnimation(Spine.AnimationState state, int trackIndex, int loopCount) {
			if (_bodyAnim != null && _bodyAnim.state != null) {
				_bodyAnim.state.Complete -= new Spine.AnimationState.CompleteDelegate(_OnCompleteAnimation);
			}
			IsAnimating = false;
			// ここでPopupを表示させる
			_CreateBonusGetPopup(_NextAnimation);
		}

		/// <summary>
		/// Removes itself so the reveal runs once per playback, then defers the real work by one
		/// frame through OneFrameWaitAndExecute.
		/// </summary>
		private void _OnStartAnimation(Spine.AnimationState state, int trackIndex) {
			if (_bodyAnim != null && _bodyAnim.state != null) {
				_bodyAnim.state.Start -= new Spine.AnimationState.StartEndDelegate(_OnStartAnimation);
			}
			StartCoroutine(OneFrameWaitAndExecute());
		}

		private IEnumerator OneFrameWaitAndExecute() {
			// Yielding 0 resumes on the next frame.
			yield return 0;
			// 待たないとなぜかスタンプの演出が最後までループしてしまう
			_ActiveSpineAnimation(true);
			_LoginbonusStartVoice();
			StartCoroutine(_MoveToTargetStampAndLight());
		}

		/// <summary>
		/// Raises every animation's time scale far above 1 so playback jumps toward its end;
		/// Complete then still fires and opens the popup as usual. Stopping the coroutine keeps the
		/// delayed stamp sound from playing after a skip.
		/// </summary>
		private void _OnSkip() {
			LoginbonusParam param;
			_loginbonusParams.TryGetValue(_currentLoginbonusType, out param);
			foreach(var kv in _loginbonusParts.animationDict) {
				kv.Value.timeScale = 2147483648;
			}
			_bodyAnim.timeScale = 2147483648;
			if (_stampSECoroutine != null) {
				StopCoroutine(_stampSECoroutine);
			}
		}

		/// <summary>
		/// Shows or hides all three Spine meshes and the popup widget together. The null check
		/// matters because parts is never built when there is no bonus.
		/// </summary>
		private void _ActiveSpineAnimation(bool active) {
			if (_loginbonusParts != null) {
				foreach (var kv in _loginbonusParts.animationDict) {
					kv.Value.GetComponent<MeshRenderer>().enabled = active;
				}
			}
			_popupWidget.alpha = !active ? 0 : 1;
		}

		private void _NextAnimation() {
			InvocationHelper.InvokeSafe(onChangeLoginbonusType);
		}

		/// <summary>
		/// All three tracks play once on track 0. Only the body uses a per-type animation name, and
		/// only the body's events are subscribed. The stamp sound is delayed 5 seconds and kept so
		/// a skip can cancel it.
		/// </summary>
		private void _StartSpineAnimation() {
			_loginbonusParts.animationDict[LoginbonusPartsAnimType.BODY].state.SetAnimation(0, _loginbonusParams[_currentLoginbonusType].loginbonusSpineName, false);
			_loginbonusParts.animationDict[LoginbonusPartsAnimType.LIGHT].state.SetAnimation(0, COMMON_SPINE_ANIMATION_NAME, false);
			_loginbonusParts.animationDict[LoginbonusPartsAnimType.STAMP].state.SetAnimation(0, COMMON_SPINE_ANIMATION_NAME, false);
			_stampSECoroutine = this.StartCoroutine(_PlayStampSE(5.0f));

		}

		private IEnumerator _PlayStampSE(float dulation) {
			yield return new WaitForSeconds(dulation);
			TalsaRa.SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.STAMP);
		}
		
		/// <summary>
		/// Clearing AnimationName and restoring the time scale leaves the skeletons ready for the
		/// next type's SetAnimation.
		/// </summary>
		private void _RewindAnimation() {
			foreach (var kv in _loginbonusParts.animationDict) {
				kv.Value.AnimationName = null;
				kv.Value.timeScale = 1.0f;
			}
		}
		
		/// <summary>
		/// Shows today's reward, taken from rewards[day - 1], so day 1 uses rewards[0]. The name
		/// and quantity come from the first normal reward entry.
		/// </summary>
		private void _CreateBonusGetPopup(System.Action onClose) {
			// ボーナスポップアップ窓
			var window = DalnomexCommonWindowBase.CreateCommonWindow(ScreenManager.GetUIRootObject());
			var content = GameObject.Instantiate<LoginbonusGetContent>(_loginbonusGetContentPrefab);
			LoginbonusParam param;
			_loginbonusParams.TryGetValue(_currentLoginbonusType, out param);
			var loginbonusReward = param.loginbonusTypeInfo.rewards[param.loginbonusTypeInfo.day - 1];
			var rewardName = RewardHelper.FindRewardNameByFirst(loginbonusReward.reward.normal);
			var rewardQuantity = RewardHelper.FindRewardQuantityByFirst(loginbonusReward.reward.normal);

			content.UpdateBonusGetContent(
				Localize.Get("loginbonus.popup.bonus_get.loginbonus.message"),
				Localize.Get("loginbonus.popup.bonus_get.loginbonus.item_detail", rewardName, rewardQuantity),
				Localize.Get("loginbonus.popup.bonus_get.notice"));
			content.UpdateBonusGetThumb(loginbonusReward.reward);
			window.isShowCloseButton = false;
			window.AddChildWithLocalTransform(content.gameObject);
			window.SetWindowSize<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.WindowSize.SIZE_M)
				.SetTitle<DalnomexCommonWindowBase>(Localize.Get("loginbonus.popup.bonus_get.title"))
				.SetContentsAnchor<DalnomexCommonWindowBase>(content.gameObject)
				.AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, () => {
					// On close: hide and rewind the Spine parts. A BEGINNER bonus with a following
					// bonus shows the banner popup before onClose; every other case runs onClose
					// directly.
					window.Close();
					_ActiveSpineAnimation(false);
					_RewindAnimation();
					if(param.loginbonusTypeInfo.hasNextBonus && param.loginbonusType == GameEnum.LoginBonusType.BEGINNER) {
						_CreateNextBonusGetAndBannerPopup(param.loginbonusTypeInfo.isRoundEnd, onClose);
					} else {
						InvocationHelper.InvokeSafe(onClose);
					}
			});
			window.Open();
		}

		/// <summary>
		/// Shows the next-bonus banner in a medium window with a size argument of 716. Its close
		/// button runs onClose, so the chain continues the same way as from the reward popup.
		/// </summary>
		private void _CreateNextBonusGetAndBannerPopup(bool isRoundEnd, System.Action onClose) {
			// ボーナスポップアップ窓
			var window = DalnomexCommonWindowBase.CreateCommonWindow(ScreenManager.GetUIRootObject());
			var content = GameObject.Instantiate<LoginbonusGetBannerContent>(_loginbonusGetBannerContentPrefab);
			window.isShowCloseButton = false;
			window.AddChildWithLocalTransform(content.gameObject);
			window.SetWindowSize<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.WindowSize.SIZE_M, 716)
				.SetTitle<DalnomexCommonWindowBase>(Localize.Get("loginbonus.popup.beginner.next_bonus_get.title"))
				.SetContentsAnchor<DalnomexCommonWindowBase>(content.gameObject)
				.AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, () => {
					window.Close();
					InvocationHelper.InvokeSafe(onClose);
				});
			window.Open();
		}

		/// <summary>
		/// Plays the closing voice chosen by isRoundEnd to its end, then invokes onClose.
		/// </summary>
		private IEnumerator _ClosePopUp(bool isRoundEnd, System.Action onClose) {
			yield return _LoginbonusCloseVoice(isRoundEnd);
			InvocationHelper.InvokeSafe(onClose);
		}

		/// <summary>
		/// Builds the params, then checks whether anything can play; when nothing can, control
		/// moves to the information display.
		/// </summary>
		private void _Initialize()
		{
			_CreateLoginbonusParams();
			if (!_CheckPrecondition())
			{
				return;
			}
		}

		/// <summary>
		/// Builds new localized (day, notice) pairs on each call. There is no EVENT key.
		/// </summary>
		private Dictionary<GameEnum.LoginBonusType, Tuple<string, string>> _GetLoginbonusDayDic() {
			return new Dictionary<GameEnum.LoginBonusType, Tuple<string, string>> {
				{ GameEnum.LoginBonusType.NORMAL, new Tuple<string, string>(Localize.Get("loginbonus.popup.normal.day"), Localize.Get("loginbonus.popup.normal.notice")) },
				{ GameEnum.LoginBonusType.BEGINNER, new Tuple<string, string>(Localize.Get("loginbonus.popup.beginner.day"), Localize.Get("loginbonus.popup.beginner.notice")) }
			};
		}
		
		// ログインボーナスの情報を取得する
		private void _CreateLoginbonusParams()
		{
			// A null result or one without a login bonus leaves an empty dictionary, so
			// CanPlayLoginbonus returns false.
			var apiList = DalnomexDataManager.GetLoginbonusInfo();
			if(apiList == null || !apiList.HasLoginbonus) {
				_loginbonusParams = new Dictionary<GameEnum.LoginBonusType, LoginbonusParam>(0);
				return;
			}
			// EVENT entries are dropped, and neither the day map nor this component handles that
			// type.
			var allowedTypes = apiList.list.FindAll(x => x.loginbonusType != GameEnum.LoginBonusType.EVENT);
			_loginbonusParams = new Dictionary<GameEnum.LoginBonusType, LoginbonusParam>(allowedTypes.Count);
			_loginbonusParts = new LoginbonusParts();
			_loginbonusParts.animationDict = new Dictionary<LoginbonusPartsAnimType, SkeletonAnimation> {
				{ LoginbonusPartsAnimType.LIGHT, _lightAnim },
				{ LoginbonusPartsAnimType.STAMP, _stampAnim },
				{ LoginbonusPartsAnimType.BODY, _bodyAnim },
			};
			_loginbonusParts.thumbWidgetList = _rewardWigets;
			_loginbonusParts.receivedStampList = _receivedStamp;
			var dic = _GetLoginbonusDayDic();
			// Each type may appear only once, since Dictionary.Add throws on a duplicate key.
			// dayList set here is overwritten later in _PrepareStartAnimation.
			foreach (var data in allowedTypes) {
				var param = new LoginbonusParam();
				param.loginbonusType = data.loginbonusType;
				param.loginbonusTypeInfo = data;
				_loginbonusParts.dayList = dic[param.loginbonusType];
				param.loginbonusSpineName = _loginbonusTypeSpineDict[param.loginbonusType];
                param.isPlayedLoginBonus = false;
                _loginbonusParams.Add(param.loginbonusType, param);
			}
			// Called only after the params are built, and never when there was no bonus data.
			apiList.ReceivedLoginBonus(LoginBonusType.NORMAL, LoginBonusType.BEGINNER);
        }

		/// <summary>
		/// Walks the thumbnail widgets with a shared index. A widget gets a thumbnail only while a
		/// reward exists at that index. A received stamp is shown on every day before today: with
		/// day 3, indexes 0 and 1 get stamps, and index 2 is left for the stamp animation.
		/// </summary>
		private void _CreateBonusListThumbnail(LoginbonusParam param) {
			var index = 0;
			var rewards = param.loginbonusTypeInfo.rewards;
			var stamps = _loginbonusParts.receivedStampList;
			var day = param.loginbonusTypeInfo.day;
			stamps.ForEach((GameObject stamp) => {
				stamp.SetActive(false);
			});
			_loginbonusParts.thumbWidgetList.ForEach((UIWidget widget) => {
				var reward = rewards.Count <= index ? null : rewards[index];
				if (reward != null) {
					var controller = DalnomexThumbnailController.Create(widget.gameObject, DalnomexThumbnailController.ThumbSize.SIZE_L);
					controller.UpdateReward(reward.reward);
					controller.UpdateRewardExpand(reward.reward);
				}
				if (stamps != null && index < day - 1) {
					stamps[index].SetActive(true);
				}
				index++;
			});
		}
		
		private void _UpdateLoginbonusType(GameEnum.LoginBonusType loginbonusType) {
			_currentLoginbonusType = loginbonusType;
			Debug.Log("CurrentLoginbounusType : " + _currentLoginbonusType);
		}
		
		private bool _ValidationAndUpdateInfo(LoginbonusCheckResponseDto dto) {
			if (dto != null) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns false and switches to the information display when no unplayed bonus exists.
		/// </summary>
		private bool _CheckPrecondition() {
			if (!CanPlayLoginbonus) {
				_ChangeToInformationDisplay();
				return false;
			}
			return true;
		}
		
		private void _ChangeToInformationDisplay() {
			InvocationHelper.InvokeSafe(onChangeToInformationDisplay);
		}

		/// <summary>
		/// Paired with _UnsubscribeSpineEvent. Both are skipped when the body animation or its
		/// state is missing.
		/// </summary>
		private void _SubscribeSpineEvent() {
			if(_bodyAnim != null && _bodyAnim.state != null) {
				_bodyAnim.state.Start += new Spine.AnimationState.StartEndDelegate(_OnStartAnimation);
				_bodyAnim.state.Complete += new Spine.AnimationState.CompleteDelegate(_OnCompleteAnimation);
			}
		}
		/// <summary>
		/// Removing a handler that is not attached is harmless, so this is also called from
		/// OnDisable, Reset, and each handler.
		/// </summary>
		private void _UnsubscribeSpineEvent() {
			if(_bodyAnim != null && _bodyAnim.state != null) {
				_bodyAnim.state.Start -= new Spine.AnimationState.StartEndDelegate(_OnStartAnimation);
				_bodyAnim.state.Complete -= new Spine.AnimationState.CompleteDelegate(_OnCompleteAnimation);
			}
		}

		/// <summary>
		/// A round end plays the reset voice; otherwise the end voice plays. Each waits on what
		/// PlayAssetVoice returns.
		/// </summary>
		private IEnumerator _LoginbonusCloseVoice(bool isRoundEnd) {
			if (isRoundEnd) {
				yield return _LoginbonusResetVoice();
				yield break;
			}
			yield return _LoginbonusEndVoice();
		}

		/// <summary>
		/// Plays the start voice without waiting; it is triggered from the body animation's reveal
		/// step.
		/// </summary>
		private void _LoginbonusStartVoice() {
			var voiceName = DalnomexResourceDefine.Voice.GetLoginbonusStart(LOGINBONUS_VOICE_ID, ZERO_BASE_INDEXING);
			TalsaRa.SoundManager.PlayAssetVoice(voiceName);
		}

		private IEnumerator _LoginbonusEndVoice() {
			var voiceName = DalnomexResourceDefine.Voice.GetLoginbonusEnd(LOGINBONUS_VOICE_ID, 2);
			yield return TalsaRa.SoundManager.PlayAssetVoice(voiceName);
		}

		private IEnumerator _LoginbonusResetVoice() {
			var voiceName = DalnomexResourceDefine.Voice.GetLoginbonusReset(LOGINBONUS_VOICE_ID, ZERO_BASE_INDEXING);
			yield return TalsaRa.SoundManager.PlayAssetVoice(voiceName);
		}
	}
}
