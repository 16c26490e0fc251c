/*
 * Drives the home-screen gacha view. On enable it loads or reuses gacha data, shows banners and
 * one of two content views, and loads the selected card's 3D character with its motion and voice.
 * Draws, quartz purchase, arena and exchange requests are handed to other displays or controllers.
 * Handlers first check IsActionEnable, and most of them switch input off while a window, animation
 * or reload runs; a close or completion callback switches it back on. Swipes or the arrow buttons
 * move the selected gacha index and swap between two content views. A coroutine rotates the
 * recommended card every few seconds while input stays enabled and the character is not talking.
 */
using System.Collections;
using System.Collections.Generic;
using TalsaRa;

using UnityEngine;
using DG.Tweening;
using InputMgr = TalsaRa.InputManager;

namespace Home.Gacha
{
	public class GachaDisplay : HomeDisplayBase
	{
        /// <summary>
        /// Tells which of the two screens is shown; _ChangeViewType sets it, and flicks only page
        /// through gachas in GACHA_LIST.
        /// </summary>
        public enum ViewType
        {
            GACHA_LIST,
            CARD_DETAIL,
        }
		private ViewType _viewType;

		/// <summary>
		/// Gap in pixels between the right screen edge and the arrow animation's start position,
		/// used in OnStart.
		/// </summary>
		private const float ARROW_MARGIN = 20f;
		/// <summary>
		/// Seconds of continuous enabled input, counted by _CountAutoCharaChangeTime, before the
		/// recommended card rotates on its own.
		/// </summary>
		private const float AUTO_CHARA_CHANGE_TIME = 5f;

		#region member
		/// <summary>
		/// Camera pose applied by _SetupRecommendCamera on enable, when returning to the list view
		/// and when leaving observer mode.
		/// </summary>
		private static readonly Vector3 CAMERA_POSITION = new Vector3(0f, 0.8f, 5.5f);
		private static readonly Vector3 CAMERA_ROTATION = new Vector3(0f, 180f, 0f);
        /// <summary>
        /// Local positions for the skill popup box, one per ViewType, applied whenever the view
        /// type is set.
        /// </summary>
        private static readonly Vector3 SKILL_POPUP_POS_GACHATOP = new Vector3(-284f, 0f, 0f);
        private static readonly Vector3 SKILL_POPUP_POS_CARDDETAIL = new Vector3(-144f, -266f, 0f);

        [SerializeField]
		private UIPanel _basePanel;

		[SerializeField]
		private DalnomexButtonBase _gachaArenaBtn;

		[SerializeField]
		private DalnomexButtonBase _buyQuartzBtn;

		[SerializeField]
		private UIScrollBar _contentScrollBar;

		[SerializeField]
		private GachaBannerList _bannerList;

		[SerializeField]
		private DalnomexButtonBase _leftBannerBtn;

		[SerializeField]
		private DalnomexButtonBase _rightBannerBtn;

		[SerializeField]
		private ArrowAnimation _arrowAnim;

		[SerializeField]
		private GachaDrawController _drawCon;

		[SerializeField]
		private SkillDetailPopup _skillPopup;

		[SerializeField]
		private RecommendDetailView _recommendView;

		[SerializeField]
		private CardZoomView _cardZoomView;

		[SerializeField]
		private AppearanceListWindow _appearanceListWindow;

		[SerializeField]
		private InformationWindow _informationWindow;

		private GachaDataHelper _gachaDataHelper;

		/// <summary>
		/// Used alternately: the index flips between 0 and 1 on each swipe, so the old view closes
		/// while the other one opens.
		/// </summary>
		[SerializeField]
		private ContentView[] _contentView;

		/// <summary>
		/// Motion loaded for the current character; it is set to null when loading fails, which
		/// makes _Change3DCharacter skip showing the model.
		/// </summary>
		private MotionDefine _cardCharaMotion = null;

		/// <summary>
		/// Both loaders are added to this object on first use and reused for every later load.
		/// </summary>
		private AssetLoader _motionLoader;
		private AssetLoader _voiceLoader;


		private bool _isActionEnabled      = false;
        /// <summary>
        /// Handlers act only when input is enabled, the character and menu view have finished
        /// setting up, and the display is active; all four must hold.
        /// </summary>
        private bool IsActionEnable { get { return _isActionEnabled && _isCharacterInitialized && _isMenuViewInitialized && _isDisplayEnable; } }

        private bool _isCharacterInitialized = false;
		private bool _isMenuViewInitialized = false;
        private bool _isDisplayEnable       = false;
		/// <summary>
		/// Set true only in OnHomeEnableComplete, so the greeting voice waits until the display has
		/// finished opening.
		/// </summary>
		private bool _isVoiceEnable = false;

		/// <summary>
		/// Model slot in CharacterManager; -1 means no slot is held, so _Change3DCharacter asks for
		/// a free one, otherwise it rebuilds into this one.
		/// </summary>
		private int _cardCharaIndex = -1;

		/// <summary>
		/// Handle of the running auto-change loop, kept so _StopAutoCharaChange can stop it before
		/// a new one starts.
		/// </summary>
		private Coroutine _AutoCharaChangeCoroutine;

		private int _currentContentViewIndex;
		private ContentView CurrentContentView { get { return _contentView[_currentContentViewIndex]; } }

		#endregion

		#region initialize
		/// <summary>
		/// Hides the display, registers it for the GACHA state and wires every button and child
		/// callback once; the close callbacks all route to _OnCloseWindow to re-enable input.
		/// </summary>
		public override void OnStart()
		{
			SetActive(false);
			RegisterScene(HomeSceneManager.DisplayState.GACHA);

			_gachaArenaBtn.onClick              = _OnClickGachaArenaBtn;
			_buyQuartzBtn.onClick               = _OnClickBuyQuartzBtn;
			// The left arrow decreases the gacha index and the right arrow increases it, matching
			// _SetBannerArrowBtn, which hides each arrow at its end of the list.
			_leftBannerBtn.onClick              = _MoveGachaRight;
			_rightBannerBtn.onClick             = _MoveGachaLeft;

			_drawCon.OnGachaDrawFinished        = _OnGachaDrawFinished;
			_drawCon.OnGachaDrawCancel           = _OnCloseWindow;
			_drawCon.OnBuyQuartzComplete        = _OnChangeUserInfo;

			_informationWindow.OnCloseWindow    = _OnCloseWindow;
			_appearanceListWindow.OnCloseWindow = _OnCloseWindow;
			_cardZoomView.OnCardZoomOff         = OnRecommendCardZoomOff;

			_recommendView.OnToggleObservMode   = _OnToggleObservMode;

			_skillPopup.OnCloseWindow           = _OnCloseWindow;


			// Every content view gets the same handlers, so either one can be current after a
			// swipe.
			for(int i = 0; i < _contentView.Length; i++)
			{
				_contentView[i].OnSkillLongpress			= _OnLongTapSkillIcon;
				_contentView[i].OnScrollStartView			= _OnScrollContentView;
				_contentView[i].OnChangeRecommendCard       = _cardZoomView.SetupCard;
				_contentView[i].OnCardZoomClick             = OnRecommendCardZoomOn;
				_contentView[i].SetCardDetailBtn            (_OnClickRecommendCardBtn);
				_contentView[i].SetRewardListBtn            (_OnClickRewardListBtn);
				_contentView[i].SetFixedRewardListBtn       (_OnClickFixedRewardListBtn);
				_contentView[i].SetChangeCardBtn			(_OnClickChangeCardBtn);
				_contentView[i].SetGachaOnceBtn				(_OnClickGachaDrawBtn);
				_contentView[i].SetGachaSetBtn				(_OnClickGachaDrawBtn);
				_contentView[i].SetGachaDailyBtn			(_OnClickGachaDrawBtn);
			}

			// Example: with a half screen width of 640 and a button width of 80, the arrow starts
			// at 640 - 40 - 20 = 580.
			float arrowStartX = ScreenHalfSize.x - (_rightBannerBtn.widget.width / 2) - ARROW_MARGIN;
			_arrowAnim.SetStartPosition(arrowStartX);

			_cardZoomView.Initialize();
		}


		/// <summary>
		/// Keeps the panel transparent behind the loading screen and prepares the shared UI,
		/// background and camera. It then loads gacha data, builds the menu and the character in
		/// parallel, and waits for both before hiding the loading screen.
		/// </summary>
		protected override IEnumerator OnHomeEnableStartCoroutine()
		{
			Loading.SceneLoadingManager.Show();
			_basePanel.alpha = 0;

			// Must be set before _Change3DCharacter starts, since that coroutine exits at once
			// while the display is disabled; voice stays off until OnHomeEnableComplete.
			_isDisplayEnable        = true;
			_isVoiceEnable			= false;

			// メニューボタンを非表示にする
			manager.ui.menu.SetActive(false);

			manager.ui.backButton.SetActive(false);
			manager.ui.backButton.ClickOverrideAction = _OnClickBackBtn;
			manager.backgroundController.Set3DTextureActive(false);

			// 背景、照明の変更
			manager.backgroundController.SetTransparent(true);
			SetAutoLevelLight(false);
			_SetupRecommendCamera();

			// Forces _Change3DCharacter to take a fresh model slot for this visit.
			_cardCharaIndex = -1;

            yield return StartCoroutine(_LoadUserGachaInfo());

            // When the first fetch fails the helper stays null, and the coroutine stops here
            // before banners, views or the character are set up.
            if (_gachaDataHelper == null)
            {
                Debug.LogError("GachaList could't update.");
                yield break;
            }

            _bannerList.SetGachaBanner(_gachaDataHelper, _OnClickGachaBanner);

			_viewType = ViewType.GACHA_LIST;
			_skillPopup.EnableTrackIcon = true;
			_skillPopup.SetSkillBoxLocalPosition(SKILL_POPUP_POS_GACHATOP);
			_skillPopup.ClosePopup();//念のためポップアップを閉じる
			_recommendView.gameObject.SetActive(false);

			StartCoroutine(_Change3DCharacter());
			StartCoroutine(_SetupMenuView());

			// Both flags are cleared and then set by the two coroutines just started.
			while (!_isMenuViewInitialized || !_isCharacterInitialized)
			{
				yield return null;
			}

			Loading.SceneLoadingManager.Hide();
		}

		/// <summary>
		/// Runs after the opening finishes: it enables voice, shows the panel, subscribes to flicks
		/// (unsubscribed on disable), binds the Android back key and starts the auto card change.
		/// </summary>
		protected override void OnHomeEnableComplete()
		{
			_isVoiceEnable = true;
			_arrowAnim.StartAnimation();
			_basePanel.alpha = 1.0f;
			MonoBehaviourSingleton<InputMgr>.Instance.FlickCallback += OnFlickEvent;
			DalnomexAndroidBackKey.CreateKeyBindObjectHome(gameObject, manager, 90);
			CurrentContentView.SetActionEnabled(true);
			_StartAutoCharaChange();
		}

		#endregion

		#region finalize
		/// <summary>
		/// Stops input and the auto change first, then waits for any character load in progress to
		/// finish before destroying the model, so a running _Change3DCharacter does not continue on
		/// a destroyed model.
		/// </summary>
		protected override IEnumerator OnHomeDisableStartCoroutine()
		{
            _isDisplayEnable        = false;
			_StopAutoCharaChange();

			MonoBehaviourSingleton<InputMgr>.Instance.FlickCallback -= OnFlickEvent;
			manager.ui.backButton.ClickOverrideAction = null;

			while (!_isCharacterInitialized)
			{
				yield return null;
			}

			MonoBehaviourExtendSingleton<CharacterManager>.Instance.DestroyCharacter(_cardCharaIndex);
			_cardCharaIndex = -1;
		}

		/// <summary>
		/// Clears animation, arrow and banners once the display is hidden; banners are rebuilt on
		/// the next enable.
		/// </summary>
		protected override void OnHomeDisableComplete()
		{
			CurrentContentView.ResetAnimation();
			_arrowAnim.KillAnimation();
			_bannerList.ClearBannerList();
			for(int i = 0; i < _contentView.Length; i++)
			{
				_contentView[i].DestroyBanner();
			}
		}
		#endregion

		#region change action enable
		/// <summary>
		/// Only the first of the four IsActionEnable flags is set here; the others follow loading
		/// and the display state.
		/// </summary>
		public override void SetEnableInputAction(bool enable)
		{
			_isActionEnabled = enable;
		}
		#endregion

		/// <summary>
		/// アリーナガチャを開く
		/// </summary>
		private void _OnClickGachaArenaBtn()
		{
			if(!IsActionEnable){ return; }
			// Passes the current helper so the arena display can reuse the loaded data;
			// _LoadUserGachaInfo reuses a helper that is passed back the same way.
			var param			= new GachaDisplayParameter(_gachaDataHelper);

			manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.GACHA_ARENA, param);
		}

        /// <summary>
        /// クォーツ購入ボタン
        /// </summary>
        private void _OnClickBuyQuartzBtn()
        {
            if(!IsActionEnable){ return; }
			// Input is re-enabled at the end of _ReloadGachaContent, which
			// _drawCon.OnBuyQuartzComplete starts.
			SetEnableInputAction(false);
            _drawCon.ShowBuyQuartzPopup();
        }

        private void _OnClickRecommendCardBtn()
        {
            if(!IsActionEnable){ return; }
            _ChangeViewType(ViewType.CARD_DETAIL);
        }

        /// <summary>
        /// In observer mode the back button first returns to the card view; only from the card view
        /// does it return to the list.
        /// </summary>
        private void _OnClickBackBtn()
        {
            if(!IsActionEnable){ return; }

            if(!_recommendView.IsCardView)
            {
                _recommendView.HideObserverMode();
                return;
            }

            _ChangeViewType(ViewType.GACHA_LIST);
        }

		private void _OnClickRewardListBtn()
		{
            if(!IsActionEnable){ return; }
            SetEnableInputAction(false);
			_appearanceListWindow.OpenWindow(gameObject, _gachaDataHelper.SelectedGachaSeriesId, false);
		}

		private void _OnClickFixedRewardListBtn()
		{
            if(!IsActionEnable){ return; }
            SetEnableInputAction(false);
			_appearanceListWindow.OpenWindow(gameObject, _gachaDataHelper.SelectedGachaSeriesId, true);
		}

		private void OnRecommendCardZoomOn()
		{
            if(!IsActionEnable){ return; }
            SetEnableInputAction(false);
			_cardZoomView.Show();
		}

		private void OnRecommendCardZoomOff()
		{
			SetEnableInputAction(true);
		}

		private void _OnClickChangeCardBtn()
		{
            // When RotateRecommendIndex returns false nothing changes; otherwise input stays off
            // until the card swap animation ends.
            if(!IsActionEnable){ return; }

			if(_gachaDataHelper.RotateRecommendIndex())
			{
				SetEnableInputAction(false);
				CurrentContentView.SetChangeCardBtnActive(false);
				StartCoroutine(ChangeRecommendCharacter());
			}
		}

		/// <summary>
		/// Hides the old card, swaps in the new card info and starts loading the new 3D character
		/// without waiting for it. It then reactivates the change button at alpha 0 and plays the
		/// show animation before re-enabling input.
		/// </summary>
		private IEnumerator ChangeRecommendCharacter()
		{
			yield return CurrentContentView.GetCardHideAnimation().Play().WaitForCompletion();

			CurrentContentView.ChangeRecommendCharacter(_gachaDataHelper.SelectedCardInfo);
			var seq = CurrentContentView.GetCardShowAnimation();
			StartCoroutine(_Change3DCharacter());

			CurrentContentView.SetChangeCardBtnAlpha(0f);
			CurrentContentView.SetChangeCardBtnActive(true);

			yield return seq.Play().WaitForCompletion();

			SetEnableInputAction(true);
		}

		private void _OnClickGachaBanner(GachaBanner bnr)
		{
            if(!IsActionEnable){ return; }
            // Banners without an info id ignore the tap and leave input enabled.
            if(bnr.GachaInfoId != null)
            {
                SetEnableInputAction(false);
                _informationWindow.OpenWindow(gameObject, bnr.GachaInfoId);
            }
		}

		/// <summary>
		/// スキルアイコンを長押しした場合
		/// </summary>
		private void _OnLongTapSkillIcon(SkillInfoButton sInfo)
		{
            if(!IsActionEnable){ return; }
            SetEnableInputAction(false);
			_skillPopup.OpenSkillPopup(sInfo);
		}

		/// <summary>
		/// Any scroll of the content closes an open skill popup.
		/// </summary>
		private void _OnScrollContentView()
		{
			_skillPopup.ClosePopup();
		}

		private void _OnCloseWindow()
		{
			SetEnableInputAction(true);
		}

		private void _OnChangeUserInfo()
		{
			StartCoroutine(_ReloadGachaContent());
		}

		/// <summary>
		/// Reloads after a quartz purchase: it hides the panel and fetches status while keeping the
		/// selected series. It then rebuilds the current view in place with IMMIDIATE, so no view
		/// swap happens, and re-enables input.
		/// </summary>
		private IEnumerator _ReloadGachaContent()
		{
            _basePanel.alpha = 0f;

			Loading.NetworkLoadingManager.Show();
			yield return StartCoroutine(_UpdateUserGachaInfo(_gachaDataHelper.SelectedGachaSeriesId));
			yield return StartCoroutine(_ChangeGachaDisplay(ContentView.AnimationType.IMMIDIATE));
			Loading.NetworkLoadingManager.Hide();

			SetEnableInputAction(true);
		}

		/// <summary>
		/// Called by RecommendDetailView on each mode change; leaving observer mode restores the
		/// camera and the back-button override.
		/// </summary>
		private void _OnToggleObservMode(bool isObserverMode)
		{
			manager.ui.backButton.SetActive(true);

			if(!isObserverMode)
			{
				_SetupRecommendCamera();
				manager.ui.backButton.ClickOverrideAction = _OnClickBackBtn;
			}
		}

		#region input event
		/// <summary>
		/// Flicks page through gachas only in the list view; a left flick moves to the next index
		/// like the right arrow, and a right flick moves to the previous one.
		/// </summary>
		private void OnFlickEvent(InputMgr.Direction flickDirection)
		{
			if(!IsActionEnable) return;
			switch(flickDirection)
			{
			case InputMgr.Direction.LEFT:
				if(_viewType == ViewType.GACHA_LIST)
				{
					SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.SWIPE);
					_MoveGachaLeft();
				}
				break;
			case InputMgr.Direction.RIGHT:
				if(_viewType == ViewType.GACHA_LIST)
				{
					SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.SWIPE);
					_MoveGachaRight();
				}
				break;
			}
		}
		#endregion

		#region gacha action

		/// <summary>
		/// ガチャを引く.
		/// </summary>
		private void _OnClickGachaDrawBtn(GachaFireButton btn)
		{
			if(!IsActionEnable){ return; }
            SetEnableInputAction(false);
			_drawCon.DrawGacha(btn.GachaSlotStatus);
		}

		/// <summary>
		/// ガチャを引いた後の動作
		/// </summary>
		private void _OnGachaDrawFinished(Network.UserGachaResultInfo resultInfo, Network.UserArenaGachaInfo arenaGacha)
		{
			// Switches to the draw animation display, carrying the draw result.
			GachaResultDisplayParameter param = new GachaResultDisplayParameter(resultInfo);
			manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.GACHA_ANIMATION, param);
		}

		/// <summary>
		/// Does nothing at the last gacha, where IncreaseGachaIndex returns false; otherwise it
		/// closes and hides the current view before the other one opens.
		/// </summary>
		private void _MoveGachaLeft()
		{
			if(IsActionEnable && _gachaDataHelper.IncreaseGachaIndex())
			{
				SetEnableInputAction(false);
                CurrentContentView.CloseContent(ContentView.AnimationType.SWIPE_LEFT, null);
                CurrentContentView.HideModel();
				ChangeGachaDisplay(ContentView.AnimationType.SWIPE_LEFT);
			}
		}

		private void _MoveGachaRight()
		{
			if(IsActionEnable && _gachaDataHelper.DecreaseGachaIndex())
			{
				SetEnableInputAction(false);
                CurrentContentView.CloseContent(ContentView.AnimationType.SWIPE_RIGHT, null);
                CurrentContentView.HideModel();
				ChangeGachaDisplay(ContentView.AnimationType.SWIPE_RIGHT);
			}
		}

		/// <summary>
		/// Lets the index handlers start the transition without waiting for it.
		/// </summary>
		private void ChangeGachaDisplay(ContentView.AnimationType direction)
		{
			StartCoroutine(_ChangeGachaDisplay(direction));
		}

		/// <summary>
		/// Stops the auto change and flips to the other content view unless the type is IMMIDIATE.
		/// It restarts character and menu setup without waiting for them, and re-enables input once
		/// the opening animation ends.
		/// </summary>
		private IEnumerator _ChangeGachaDisplay(ContentView.AnimationType direction)
		{
			_StopAutoCharaChange();

            if(direction != ContentView.AnimationType.IMMIDIATE)
            {
                // Example: index 0 becomes 1 and 1 becomes 0, so the view just closed is left to
                // finish its close animation.
                _currentContentViewIndex = _currentContentViewIndex == 0 ? 1 : 0;
            }

			StartCoroutine(_Change3DCharacter());
			StartCoroutine(_SetupMenuView());
            _basePanel.alpha = 1;

			yield return StartCoroutine(CurrentContentView.OpenContent(direction));

			SetEnableInputAction(true);
			_StartAutoCharaChange();
		}
		#endregion

		/// <summary>
		/// Toggles the shared footer, title, back button and background, plus this display's
		/// widgets, between the list and the card detail screen; the auto change runs only in the
		/// list.
		/// </summary>
		private void _ChangeViewType(ViewType type)
		{
			switch(type)
			{
			case ViewType.GACHA_LIST:
				manager.ui.footer.gameObject.SetActive(true);
				manager.backgroundController.Set3DTextureActive(false);
				manager.ui.backButton.SetActive(false);
				manager.ui.title.alpha = 1f;

				_recommendView.gameObject.SetActive(false);
				_SetupRecommendCamera();

				_gachaArenaBtn.gameObject.SetActive(true);
				_buyQuartzBtn.gameObject.SetActive(true);
				_bannerList.gameObject.SetActive(true);
				CurrentContentView.gameObject.SetActive(true);
				_contentScrollBar.gameObject.SetActive(true);
				_skillPopup.EnableTrackIcon = true;
				_skillPopup.SetSkillBoxLocalPosition(SKILL_POPUP_POS_GACHATOP);
				_StartAutoCharaChange();
				break;
			case ViewType.CARD_DETAIL:
				manager.ui.footer.gameObject.SetActive(false);
				manager.backgroundController.Set3DTextureActive(true);
				manager.ui.backButton.SetPosition(false);
				manager.ui.backButton.SetActive(true);
				manager.ui.title.alpha = 0f;

				_gachaArenaBtn.gameObject.SetActive(false);
				_buyQuartzBtn.gameObject.SetActive(false);
				_bannerList.gameObject.SetActive(false);
				CurrentContentView.gameObject.SetActive(false);
				_contentScrollBar.gameObject.SetActive(false);

				_recommendView.gameObject.SetActive(true);
				// Passes the current model slot so the observer view controls the same 3D
				// character.
				_recommendView.DispRecommendView(_gachaDataHelper, _cardCharaIndex);
				_skillPopup.EnableTrackIcon = true;
				_skillPopup.SetSkillBoxLocalPosition(SKILL_POPUP_POS_CARDDETAIL);
				_StopAutoCharaChange();
				break;
			}
			_viewType = type;
		}

        #region Setup
        /// <summary>
        /// ガチャデータを取得したり、作ったり
        /// </summary>
        private IEnumerator _LoadUserGachaInfo()
        {
            // A helper passed in the parameter is reused without a network fetch, switched to
            // NORMAL and given the requested series. Otherwise status is fetched fresh, and an
            // item id, when present, replaces the requested gacha id with the one it maps to.
            var param                   = Parameter.parameter as GachaDisplayParameter;
            string selectedGachaId      = null;
            string itemId               = null;

            // パラメータが渡っていた場合はGachaDataHelperをセットする
            if(param != null)
            {
                selectedGachaId         = param.SelectedGachaId;
                itemId                  = param.ItemId;

                if(param.GachaDataHelper != null)
                {
                    _gachaDataHelper        = param.GachaDataHelper;
					_gachaDataHelper.ChangeGachaType(GachaDataHelper.SelectedType.NORMAL);
                    if(!string.IsNullOrEmpty(selectedGachaId))
                    {
                        _gachaDataHelper.SetGachaSeries(selectedGachaId);
                    }
                    yield break;
                }
            }

            //新規取得
            yield return StartCoroutine(_UpdateUserGachaInfo());

            //アイテムIDからガチャIDの検索
            if(!string.IsNullOrEmpty(itemId))
            {
                selectedGachaId     = _gachaDataHelper.GetNomalGachaIdByItemId(itemId);
            }

            if(!string.IsNullOrEmpty(selectedGachaId))
            {
                _gachaDataHelper.SetGachaSeries(selectedGachaId);
            }
        }

        /// <summary>
        /// ユーザのガチャ状態を取得し直す
        /// </summary>
        private IEnumerator _UpdateUserGachaInfo(string selectedGachaId = null)
        {
            // The callback returns false when the response is null, otherwise the master data's
            // check of all series ids; on a failed connection the coroutine ends and the current
            // helper is kept.
            Network.GachaListConnection connection = null;
            Network.UserGachaListInfo gachaStatus = null;
            connection = new Network.GachaListConnection((dto) => {
                if(dto == null)	return false;
                gachaStatus = new Network.UserGachaListInfo(dto);

                var gKeys = gachaStatus.GetAllGachaSeriesId();
                return DalnomexDataManager.GetMaster().CheckGachaSeriesKeys(gKeys);
            });

            yield return connection;

            if(!connection.IsSuccess)
			{
				yield break;
			}

            _gachaDataHelper = new GachaDataHelper(gachaStatus, GachaDataHelper.SelectedType.NORMAL);
            if(!string.IsNullOrEmpty(selectedGachaId))
            {
                _gachaDataHelper.SetGachaSeries(selectedGachaId);
            }
        }

		/// <summary>
		/// Clears the menu flag while the banner target, arrow buttons and current view are rebuilt
		/// for the selected series, so IsActionEnable stays false until setup is done.
		/// </summary>
		private IEnumerator _SetupMenuView()
		{
			_isMenuViewInitialized = false;

			_bannerList.SetTargetGacha(_gachaDataHelper.SelectedGachaSeriesId);
			_SetBannerArrowBtn();

			CurrentContentView.SetChangeCardBtnActive(_gachaDataHelper.IsRecommendMultiple);
			yield return StartCoroutine(CurrentContentView.SetGachaInfo(_gachaDataHelper, OnClickDetailBanner));
			CurrentContentView.ResetPosition();

			_isMenuViewInitialized = true;
		}

        /// <summary>
        /// Only EXCHANGE banners act. They open the exchange item display with a return parameter
        /// holding only this series id, which _LoadUserGachaInfo turns into a fresh fetch with that
        /// series selected if it comes back to this display.
        /// </summary>
        private void OnClickDetailBanner(Network.UserGachaBannerInfo info, string gachaSeriesId)
        {
            switch(info.category)
            {
                case GameEnum.GachaBannerCategory.EXCHANGE:
                    // 交換所おしらせ
                    var exchangeInfo = DalnomexDataManager.GetMaster().GetExchangeInfo(info.exchangeId);
                    var param = new ExchangeParameter(exchangeInfo, null, GameEnum.ExchangeType.ITEM);
                    var returnParam = new GachaDisplayParameter();
                    returnParam.SelectedGachaId = gachaSeriesId;
                    param.ReturnParam = returnParam;

                    manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.EXCHANGE_ITEM, param);
                    break;
            }
        }

		/// <summary>
		/// Resets the field of view and camera animation, then places the camera at the fixed pose
		/// for the transparent character view.
		/// </summary>
		private void _SetupRecommendCamera()
		{
			// カメラの位置・角度変更
			GameCameraController.Instance.ResetFOV();
			GameCameraController.Instance.StopAnimationClip(true);
			GameCameraController.Instance.SetCharacterRenderingMode(GameCameraController.RenderingType.TRANSPARENT);
			GameCameraController.Instance.baseRotationEulerAngles = CAMERA_ROTATION;
			GameCameraController.Instance.basePosition = CAMERA_POSITION;
		}

		private IEnumerator _Change3DCharacter()
		{
            // Skipped while the display is disabled, which leaves _isCharacterInitialized
            // unchanged.
            if(!_isDisplayEnable){ yield break; }

			_isCharacterInitialized = false;

			// Motion, model and voice loads start together, and each callback updates its own
			// local flag.
			bool isMotionLoading = true;
			if(_motionLoader == null) _motionLoader = gameObject.AddComponent<AssetLoader>();
			_motionLoader.LoadMainAsset<MotionDefine>(DalnomexResourceDefine.Motion.GetCharaTop(_gachaDataHelper.SelectedCharacterId), (isSuccess, mainAsset) => {
				isMotionLoading = false;
				if(!isSuccess)
				{
					_cardCharaMotion = null;
					return;
				}
				_cardCharaMotion = mainAsset;
			});

			bool isModelLoading = true;

			// The first call takes a free slot; later calls destroy the model in the held slot and
			// rebuild into it.
			if(_cardCharaIndex < 0)
			{
				_cardCharaIndex = MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetFreeModelIndex();
			}
			else
			{
				MonoBehaviourExtendSingleton<CharacterManager>.Instance.DestroyCharacter(_cardCharaIndex);
			}

			global::Character.CharacterModelSet charaModel = new global::Character.CharacterModelSet();
			charaModel.CreateModelSetBase(_gachaDataHelper.SelectedCharacterId);
			charaModel.AttachCardDresses(_gachaDataHelper.SelectedCardId);
			MonoBehaviourExtendSingleton<CharacterManager>.Instance.UpdateHumanModel(
				_cardCharaIndex,
				charaModel.Body,
				charaModel.Face,
				charaModel.Hair,
				charaModel.Accessaries,
				(isSuccess) => {
					isModelLoading = false;
				},
				null
			);

			string _voiceAssetName = null;
			AudioClip _voiceClip = null;
			bool _isVoiceLoaded = false;
			if(_voiceLoader == null) _voiceLoader = gameObject.AddComponent<AssetLoader>();
			// The recommend voice id, when set, is used as the asset name; otherwise the
			// character's gacha top greeting is used.
			if(string.IsNullOrEmpty(_gachaDataHelper.RecommendVoiceId))
			{
				_voiceAssetName = DalnomexResourceDefine.Voice.GetGachaTopGreeting(_gachaDataHelper.SelectedCharacterId) ;
			}
			else
			{
				_voiceAssetName = _gachaDataHelper.RecommendVoiceId;
			}

			_voiceLoader.LoadMainAsset<AudioClip>(_voiceAssetName, (bool success, AudioClip clip) => {
				if(success)
				{
					_voiceClip = clip;
				}
				else
				{
					Debug.LogError("voice load failed. :" + _voiceAssetName);
				}

				_isVoiceLoaded = true;
			});

			// Only the model and motion are awaited here; the voice is awaited after the model is
			// shown.
			while(isModelLoading || isMotionLoading)
			{
				yield return null;
			}

			// キャラクターモデルが配置されるまで少し待ちます
			yield return new WaitForSeconds(0.2f);

			MonoBehaviourExtendSingleton<CharacterManager>.Instance.SetCharacterPosition(_cardCharaIndex, Vector3.zero);
			MonoBehaviourExtendSingleton<CharacterManager>.Instance.SetCharacterRotation(_cardCharaIndex, Quaternion.identity);

			CharacterModelController _charaModelController = MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetCharacterModel(_cardCharaIndex);

			// A failed load still marks the character initialized, so the waits in the enable and
			// disable coroutines can end.
			if(_charaModelController == null || _cardCharaMotion == null)
			{
				Debug.LogError("Reccommend card model load failed.");
				_isCharacterInitialized = true;
				yield break;
			}

			CurrentContentView.ShowModel();
			_charaModelController.PlayMotion(_cardCharaMotion);
			// Makes this slot the only active character.
			MonoBehaviourExtendSingleton<CharacterManager>.Instance.SetCharacterActiveList(new int[]{_cardCharaIndex});
			_isCharacterInitialized = true;

			// Voice plays only after OnHomeEnableComplete has enabled it and the voice load has
			// reported back; a failed load leaves the clip null and nothing plays.
			yield return new WaitUntil(() => _isVoiceEnable && _isVoiceLoaded);
			if(_voiceClip != null)
			{
				_charaModelController.PlayTalk(_voiceClip, -1);
			}
		}

		/// <summary>
		/// Example: with 3 gachas, index 0 hides the left arrow, index 2 hides the right one, and
		/// index 1 shows both.
		/// </summary>
		private void _SetBannerArrowBtn()
		{
			_leftBannerBtn.gameObject.SetActive(_gachaDataHelper.SelectedGachaIndex > 0);
			_rightBannerBtn.gameObject.SetActive(_gachaDataHelper.SelectedGachaIndex < _gachaDataHelper.GachaCount-1);
		}
		#endregion

		#region AutoChara
		/// <summary>
		/// Stops any running loop first, so only one counter exists.
		/// </summary>
		private void _StartAutoCharaChange()
		{
			_StopAutoCharaChange();
			_AutoCharaChangeCoroutine = StartCoroutine(_CountAutoCharaChangeTime());
		}

		/// <summary>
		/// Checks once per second: elapsed time grows while input is enabled and resets to 0
		/// whenever it is not. Example: after five enabled seconds with the character silent, it
		/// waits one more second and calls _OnClickChangeCardBtn. That call rotates only if
		/// IsActionEnable still holds and RotateRecommendIndex succeeds. While the character talks,
		/// the count keeps growing but no change fires.
		/// </summary>
		private IEnumerator _CountAutoCharaChangeTime()
		{
			float elapsedTime = 0f;
			float waitTime = 1f;
			bool isPlaying = false;
			
			while(true)
			{
				CharacterModelController _characterModelController = MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetCharacterModel(_cardCharaIndex);
				isPlaying = _characterModelController != null && _characterModelController.IsTalk();

				if(elapsedTime >= AUTO_CHARA_CHANGE_TIME && IsActionEnable && !isPlaying)//入力できないときは時間を進めない.
				{
					yield return new WaitForSeconds(waitTime);
					_OnClickChangeCardBtn();
					elapsedTime = 0f;
				}
				
				yield return new WaitForSeconds(waitTime);
				if(IsActionEnable)
				{
					elapsedTime += waitTime;
				}
				else
				{
					elapsedTime = 0f;
				}
			}
		}

		private void _StopAutoCharaChange()
		{
			if(_AutoCharaChangeCoroutine != null)
			{
				StopCoroutine(_AutoCharaChangeCoroutine);
				_AutoCharaChangeCoroutine = null;
			}
		}
		#endregion

	}
}
