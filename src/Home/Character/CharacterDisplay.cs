/*
 * Shows the character top screen, with a 3D model of the selected character and a menu and info
 * panel that swap with a profile panel, plus buttons leading to the story map, dressing, ability,
 * intimacy list and character list. The enable coroutine resolves the character and any pending
 * rewards from the display parameter, fills the three views, and waits for the motion and model to
 * load before posing the model. OnHomeEnableComplete lays out the control view, shows any rewards
 * popup and subscribes to flicks; OnHomeDisableComplete unsubscribes and destroys the model. Input
 * is gated by _isActionEnabled, which each transition and view animation clears.
 */
using TalsaRa;
using DG.Tweening;
using GameEnum;
using Dalnomex.Api;
using Home.Storymap;
using Network;
using System.Collections;
using UnityEngine;

namespace Home.Character
{
	/// <summary>
	/// キャラクタートップ画面クラス
	/// </summary>
	public class CharacterDisplay : HomeDisplayBase
	{
		/// <summary>
		/// 表示状態
		/// </summary>
		private enum ViewType
		{
			/// <summary>
			/// NONE is set while the enable coroutine runs and is replaced by CONTROL_VIEW in
			/// _InitializeView.
			/// </summary>
			NONE			= 0,
			CONTROL_VIEW	= 1,
			PROFILE_VIEW	= 2,
		}

		private const float CHARACTER_ROTATION = 0.0f;																		/// モデルの回転
		private static readonly Vector3 CAMERA_POSITION = new Vector3(0.4f, 1.8f, 5.5f);									/// カメラの位置
		/// <summary>
		/// The menu and profile rotations differ only in yaw (186.8 versus 180.9), so switching
		/// views pans the camera by about six degrees while CAMERA_POSITION stays fixed.
		/// </summary>
		private static readonly Vector3 CAMERA_ROTATION_MENU = new Vector3(9.8f, 186.8f, 0.0f);								/// カメラの回転（ステータス）
		private static readonly Vector3 CAMERA_ROTATION_PROFILE = new Vector3(9.8f, 180.9f, 0.0f);								/// カメラの回転（プロフィール）
		private static readonly Vector3 ARROW_SHOW_ROTATE = Vector3.zero;														/// 矢印表示時の回転
		/// <summary>
		/// The arrow turns 180 degrees about Z while the profile view is shown and returns to zero
		/// for the control view.
		/// </summary>
		private static readonly Vector3 ARROW_HIDE_ROTATE = new Vector3(0.0f, 0.0f, 180.0f);										/// 矢印非表示時の回転

		[SerializeField] private CharacterInfoView _charaInfoView;				/// キャラクター紹介ビュー
		[SerializeField] private MenuView _menuView;							/// メニュービュー
		[SerializeField] private ProfileView _profileView;						/// プロフィールビュー
		[SerializeField] private DalnomexButtonBase _intimacyListBtn;				/// 親密度リストボタン
		[SerializeField] private DalnomexButtonBase _storyBtn;						/// ストーリーボタン
		[SerializeField] private DalnomexButtonBase _dressBtn;						/// ドレスボタン
		[SerializeField] private DalnomexButtonBase _sealBtn;						/// 聖痕ボタン
		[SerializeField] private DalnomexButtonBase _profileBtn;					/// プロフィールボタン
		[SerializeField] private IntimacyRewardWindow _intimacyList;			/// 親密度リスト
		[SerializeField] private UISprite _arrowIcon;							/// 矢印アイコン

		private ViewType _viewType;												/// 表示状態
		private UIPanel _basePanel;												/// パネル
		private string _selectedCharacterId;									/// 選択中キャラクターのID
		/// <summary>
		/// Checked by every button and flick handler; _ChangeView clears it while its animation
		/// runs, and each screen-leaving handler clears it before switching.
		/// </summary>
		private bool _isActionEnabled;											/// 操作を有効にするかどうか
		/// <summary>
		/// Slot taken from CharacterManager's free model index; every later call about this model
		/// uses it, including the destroy on disable.
		/// </summary>
		private int _characterIndex;											/// キャラクター指定用のインデックス
		private MotionDefine _charaMotion;										/// キャラクターのモーション
		/// <summary>
		/// Blocks flick handling while the rewards popup is open; the popup's OK button clears it.
		/// </summary>
		private bool _isRewardPopupActive;										/// 報酬ポップアップ表示中かどうか
		/// <summary>
		/// Filled from the display parameter, which OnStoryEnd sets when returning from a story;
		/// cleared once the popup is dismissed.
		/// </summary>
		private RewardDto _rewards;

		/// <summary>
		/// 初期化時処理
		/// </summary>
		public override void OnStart()
		{
			SetActive(false);
			RegisterScene(HomeSceneManager.DisplayState.CHARACTER);
			
			_intimacyListBtn.onClick = this.OnClickIntimacyButton;
			_storyBtn.onClick = this.OnClickStoryButton;
            _dressBtn.onClick = this.OnClickDressButton;
            _sealBtn.onClick = this.OnClickSealButton;
            _profileBtn.onClick = this.OnClickProfileButton;

			_basePanel = MonoBehaviourExtend.WeakAddComponent<UIPanel>(this.gameObject);
		}

		/// <summary>
		/// スタートコルーチン
		/// </summary>
		protected override IEnumerator OnHomeEnableStartCoroutine()
		{
			_viewType = ViewType.NONE;
			// The panel stays invisible until OnHomeEnableComplete has laid out the views and sets
			// alpha back to 1.
			_basePanel.alpha = 0.0f;
			_isRewardPopupActive = false;

			manager.backgroundController.UseMultiTexture(true);
			manager.backgroundController.SetTransparent(true);

			// Must run before the views are filled and the 3D setup starts, since both read
			// _selectedCharacterId.
			_GetInitialDisplayParams();
			_menuView.SetCharacterInfo(_selectedCharacterId);
			_charaInfoView.SetCharacterInfo(_selectedCharacterId);
			_profileView.SetCharacterInfo(_selectedCharacterId);
			
			yield return StartCoroutine(this._Setup3DView());
		}

		protected override void OnHomeEnableComplete()
		{
			_InitializeView();

			// When rewards are present the popup takes over: flicks are ignored until its OK
			// button closes it and drops the stored rewards.
			if (_rewards != null && RewardHelper.HasRewards(_rewards))
			{
				_isRewardPopupActive = true;

				var popup = BattleResultRewardWindow.Create(gameObject, BattleResultRewardWindow.BattleResultRewardType.STORY_CLEAR, _rewards);
				popup.AddButton<BattleResultRewardWindow>(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () =>
					{
						popup.Close();
						_isRewardPopupActive = false;
						_rewards = null;
					});
				popup.Open();
			}

			_basePanel.alpha = 1.0f;
			// Added on each enable and removed in OnHomeDisableComplete, so repeated visits do not
			// stack handlers.
			InputManager.Instance.FlickCallback += OnFlickEvent;
		}

		protected override void OnHomeDisableComplete()
		{
			InputManager.Instance.FlickCallback -= OnFlickEvent;

			// キャラモデルを削除
			CharacterManager.Instance.DestroyCharacter(this._characterIndex);
		}

		/// <summary>
		/// 操作有効設定
		/// </summary>
		/// <param name="enable">操作有効な場合true、そうでないならfalse</param>
		public override void SetEnableInputAction(bool enable)
		{
			_isActionEnabled = enable;
		}

		protected void OnFlickEvent(InputManager.Direction flickDirection)
		{
			// Flicks are ignored while input is locked or the popup is open. A left flick shows
			// the control view and a right flick the profile, and a flick toward the view already
			// shown plays no sound.
			if (!_isActionEnabled || _isRewardPopupActive)
			{
				return;
			}
			
			switch (flickDirection)
			{
			case InputManager.Direction.LEFT:
				if (_viewType != ViewType.CONTROL_VIEW)
				{
					SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.SWIPE);
					StartCoroutine(_ChangeView(ViewType.CONTROL_VIEW, DalnomexCommonAnimation.MIDDLE_DURATION));
				}
				break;
			
			case InputManager.Direction.RIGHT:
				if (_viewType != ViewType.PROFILE_VIEW)
				{
					SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.SWIPE);
					StartCoroutine(_ChangeView(ViewType.PROFILE_VIEW, DalnomexCommonAnimation.MIDDLE_DURATION));
				}
				break;
			}
		}
		

		/// <summary>
		/// プロフィールボタンクリックイベント
		/// </summary>
		private void OnClickProfileButton()
		{
			if (!_isActionEnabled){ return; }

			// Toggles between the two views; any state other than CONTROL_VIEW, including NONE,
			// leads to CONTROL_VIEW.
			var nextType = _viewType == ViewType.CONTROL_VIEW ? ViewType.PROFILE_VIEW : ViewType.CONTROL_VIEW;
			StartCoroutine(_ChangeView(nextType, DalnomexCommonAnimation.MIDDLE_DURATION));
		}

		/// <summary>
		/// 親密度リストボタンクリックイベント
		/// </summary>
		private void OnClickIntimacyButton()
		{
			if (!_isActionEnabled){ return; }

			// Input stays locked while the intimacy window is open and is restored by its close
			// callback.
			SetEnableInputAction(false);
			_intimacyList.OpenListWindow(gameObject, _selectedCharacterId, () =>
				{
					SetEnableInputAction(true);
				});
		}

		/// <summary>
		/// ストーリーボタンクリックイベント
		/// </summary>
		private void OnClickStoryButton()
		{
			if (!_isActionEnabled){ return; }

			var charaInfo = DalnomexDataManager.GetUser().GetUserCharacter(_selectedCharacterId);
			if (charaInfo == null){ return; }

			SetEnableInputAction(false);
			// A character flagged as new first plays its new-character story through a server
			// request; otherwise the story map opens directly. Input stays locked either way,
			// since the screen is being left.
			if (charaInfo.isNew)
			{
				StartCoroutine(this._NewCharacterStory());
				return;
			}

			_ChangeDisplay(HomeSceneManager.DisplayState.STORY_MAP);
		}

		/// <summary>
		/// ドレスボタンクリックイベント
		/// </summary>
		private void OnClickDressButton()
		{
			if (!_isActionEnabled){ return; }

			SetEnableInputAction(false);
			_ChangeDisplay(HomeSceneManager.DisplayState.CHARACTER_DETAIL);
		}

		/// <summary>
		/// 聖痕ボタンクリックイベント
		/// </summary>
		private void OnClickSealButton()
		{
			if (!_isActionEnabled){ return; }

			SetEnableInputAction(false);
			_ChangeDisplay(HomeSceneManager.DisplayState.ABILITY_TOP);
		}

		/// <summary>
		/// 戻るボタンクリックイベント
		/// </summary>
		private void _OnClickBackBtn()
		{
			// Returns to the character list with the current character preselected.
			if (!_isActionEnabled){ return; }
			
			SetEnableInputAction(false);
			_ChangeDisplay(HomeSceneManager.DisplayState.CHARACTER_LIST);
		}

		/// <summary>
		/// 表示用パラメータ取得
		/// </summary>
		private void _GetInitialDisplayParams()
		{
			// Defaults to the character set for system voice; a non-empty SelectedCharacterId in
			// the parameter overrides it.
			_selectedCharacterId = DalnomexDataManager.GetUser().GetSystemVoiceCharacter();
			// Cleared first so that rewards from an earlier visit are not shown again when no
			// parameter is passed.
			_rewards = null;

			var param = Parameter.parameter as CharacterDisplayParameter;
			if (param == null){ return; }

			if (!string.IsNullOrEmpty(param.SelectedCharacterId))
			{
				_selectedCharacterId = param.SelectedCharacterId;
			}
			_rewards = param.Rewards;
		}

		/// <summary>
		/// 3Dビューのセットアップ
		/// </summary>
		private IEnumerator _Setup3DView()
		{
			SetAutoLevelLight(false);

			// カメラ関連の設定
			GameCameraController.Instance.StopAnimationClip(true);
			GameCameraController.Instance.SetCharacterRenderingMode(GameCameraController.RenderingType.OPAQUE);
			GameCameraController.Instance.baseRotationEulerAngles = CAMERA_ROTATION_MENU;
			GameCameraController.Instance.basePosition = CAMERA_POSITION;

			// モーションのロード
			var isMotionLoading = true;
			var motionLoader = gameObject.AddComponent<AssetLoader>();
			motionLoader.LoadMainAsset<MotionDefine>(DalnomexResourceDefine.Motion.GetCharaTop(_selectedCharacterId),
				(isSuccess, mainAsset) =>
				{
					// Cleared on failure as well, so a failed motion load still ends the wait loop
					// below; the failure is detected later through a null _charaMotion.
					isMotionLoading = false;

					if (!isSuccess)
					{
						_charaMotion = null;
						return;
					}
					_charaMotion = mainAsset;
				});

			// キャラクターモデルを用意
			var isModelLoading = true;
			var charaModel = new global::Character.CharacterModelSet();
			charaModel.CreateModelSetBase(this._selectedCharacterId).AttachUserDresses(true);
			_characterIndex = CharacterManager.Instance.GetFreeModelIndex();

			CharacterManager.Instance.UpdateHumanModel(this._characterIndex, charaModel.Body, charaModel.Face, charaModel.Hair, charaModel.Accessaries,
				(bool isSuccess) =>
				{
					// The success flag is ignored here; a failed model shows up later as a null
					// GetCharacterModel result.
					isModelLoading = false;
				});

			// Waits one frame at a time until both the motion callback and the model callback have
			// fired.
			while (isModelLoading || isMotionLoading)
			{
				yield return null;
			}

			// 念のためちょっと待ち
			yield return new WaitForSeconds(0.2f);

			// モデルの設定
			CharacterManager.Instance.SetCharacterPosition(_characterIndex, Vector3.zero);
			CharacterManager.Instance.SetCharacterRotation(_characterIndex, Quaternion.AngleAxis(CHARACTER_ROTATION, Vector3.up));

			// モーションの再生
			var model = CharacterManager.Instance.GetCharacterModel(_characterIndex);
			// If either asset is missing, the error is logged and the model is left without
			// motion, active-list and look-target setup.
			if (model == null || _charaMotion == null)
			{
				Debug.LogError("Reccommend card model load failed.");
				yield break;
			}
			model.PlayMotion(_charaMotion);
			model.PlayTalk(DalnomexDataManager.GetMaster().GetSituationVoice(GameEnum.VoiceSituationType.CHARACTER_TOP, _selectedCharacterId));

			// 描画設定
			CharacterManager.Instance.SetCharacterActiveList(new []{this._characterIndex});
			var target = GameCameraController.Instance.GetActiveCameraTransform();
			CharacterManager.Instance.SetCharacterLookTarget(this._characterIndex, target, 1.0f);
		}
		
		/// <summary>
		/// ビューを初期表示状態で初期化
		/// </summary>
		private void _InitializeView()
		{
			_viewType = ViewType.CONTROL_VIEW;

			// Puts every part at its control-view end state directly, without tweens, so the
			// screen opens matching CONTROL_VIEW.
			_profileView.SetLocalPositionX(_profileView.HidePositionX);
			_arrowIcon.transform.eulerAngles = ARROW_SHOW_ROTATE;
			GameCameraController.Instance.baseRotationEulerAngles = CAMERA_ROTATION_MENU;

			_charaInfoView.SetLocalPositionX(_charaInfoView.ShowPositionX);
			_charaInfoView.Alpha = 1.0f;

			_menuView.SetLocalPositionX(_menuView.ShowPositionX);
			_menuView.Alpha = 1.0f;
			
			this.manager.ui.backButton.SetActive(true);
			// Routes the shared back button to this display's handler.
			this.manager.ui.backButton.ClickOverrideAction = this._OnClickBackBtn;
		}

		/// <summary>
		/// ビューの表示状態を更新するアニメーションを行うコルーチン
		/// </summary>
		/// <param name="type">更新後の表示状態</param>
		/// <param name="duration">アニメーション長さ</param>
		private IEnumerator _ChangeView(ViewType type, float duration)
		{
			// Requesting the view already shown does nothing and leaves input as it is.
			if (type == _viewType)
			{
				yield break;
			}
			
			// Input stays locked until the sequence completes, so flicks and buttons cannot start
			// an overlapping transition.
			SetEnableInputAction(false);

			_viewType = type;
			var seq = DOTween.Sequence();
			// The first step is appended and the rest are joined, so the panels move and fade and
			// the camera turns together over one duration.
			seq.SetEase(DalnomexCommonAnimation.MOVE_EASE);

			switch (type)
			{
			case ViewType.PROFILE_VIEW:
				seq.Append(_charaInfoView.transform.DOLocalMoveX(_charaInfoView.HidePositionX, duration, false));
				seq.Join(_menuView.transform.DOLocalMoveX(_menuView.HidePositionX, duration, false));
				// DOTween.To tweens a getter/setter pair; here it fades the info and menu alphas
				// to 0 and turns the camera's base Euler angles toward the profile rotation.
				seq.Join(DOTween.To(() => { return _charaInfoView.Alpha; }, x => { _charaInfoView.Alpha = x; }, 0.0f, duration));
				seq.Join(DOTween.To(() => { return _menuView.Alpha; }, x => { _menuView.Alpha = x; }, 0.0f, duration));
				seq.Join(DOTween.To(() => { return GameCameraController.Instance.baseRotationEulerAngles; }, rot => { GameCameraController.Instance.baseRotationEulerAngles = rot; }, CAMERA_ROTATION_PROFILE, duration));
				
				// Profile Parts
				seq.Join(_profileView.transform.DOLocalMoveX(_profileView.ShowPositionX, duration, false));
				seq.Join(_arrowIcon.transform.DORotate(ARROW_HIDE_ROTATE, duration));
				break;

			case ViewType.CONTROL_VIEW:
				seq.Append(_profileView.transform.DOLocalMoveX(_profileView.HidePositionX, duration, false));
				seq.Join(_arrowIcon.transform.DORotate(ARROW_SHOW_ROTATE, duration));
				seq.Join(DOTween.To(() => { return GameCameraController.Instance.baseRotationEulerAngles; }, rot => { GameCameraController.Instance.baseRotationEulerAngles = rot; }, CAMERA_ROTATION_MENU, duration));
				seq.Join(_charaInfoView.transform.DOLocalMoveX(_charaInfoView.ShowPositionX, duration, false));
				seq.Join(_menuView.transform.DOLocalMoveX(_menuView.ShowPositionX, duration, false));
				seq.Join(DOTween.To(() => { return _charaInfoView.Alpha; }, x => { _charaInfoView.Alpha = x; }, 1.0f, duration));
				seq.Join(DOTween.To(() => { return _menuView.Alpha; }, x => { _menuView.Alpha = x; }, 1.0f, duration));
				break;
			}

			seq.Play();
			yield return seq.WaitForCompletion();

			SetEnableInputAction(true);
		}
		
		/// <summary>
		/// 画面変更の遷移
		/// </summary>
		/// <param name="type">遷移先タイプ</param>
		private void _ChangeDisplay(HomeSceneManager.DisplayState type)
		{
			// Each target gets its own parameter type carrying the selected character. The ability
			// target also records CHARACTER as its source state and the current parameter to
			// return with. Any other state does nothing.
			switch (type)
			{
			case HomeSceneManager.DisplayState.STORY_MAP:
				var storyParam = new Storymap.StoryMapDisplayParameter();
				storyParam.SelectedCharacterId = _selectedCharacterId;
				manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.STORY_MAP, storyParam);
				break;

			case HomeSceneManager.DisplayState.CHARACTER_DETAIL:
				var dressParam = new Dressing.DressingDisplayParameter();
				dressParam.selectedCharacterId = _selectedCharacterId;
				manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CHARACTER_DETAIL, dressParam);
				break;

            case HomeSceneManager.DisplayState.ABILITY_TOP:
                var paramater = new AbilityCharacterParameter();
                paramater.UserCharacterInfo = DalnomexDataManager.GetUser().GetUserCharacter(_selectedCharacterId);
                paramater.fromState = HomeSceneManager.DisplayState.CHARACTER;
                paramater.returnParam = Parameter.parameter;
                manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.ABILITY_TOP, paramater);
                break;

			case HomeSceneManager.DisplayState.CHARACTER_LIST:
				var param = new CharacterDisplayParameter();
				param.SelectedCharacterId = _selectedCharacterId;
				manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CHARACTER_LIST, param);
				break;
			}
		}

		/// <summary>
		/// 新規キャラストーリーの開始
		/// </summary>
		private IEnumerator _NewCharacterStory()
		{
			CharacterStoryConnection connection = null;
			UserStoriesInfo storyStatus = null;
			// Yielding the connection waits for the request; the callback rejects a null response
			// or one with no character stories, and IsSuccess is checked afterwards.
			yield return connection = new CharacterStoryConnection(_selectedCharacterId,
				(dto) =>
				{
					if (dto == null) { return false; }
					storyStatus = new UserStoriesInfo(dto);
					if (storyStatus.chara.Count <= 0) { return false; }
					return true;
				});
			if (!connection.IsSuccess)
			{
				// A failed request leaves this screen for the title scene; input was already
				// locked by the story button.
				DalnomexErrorUtility.ReturnToTitleScene();
				yield break;
			}

			var story = new ScriptDisplayParameter();
			story.OnScriptEndWithRewards = OnStoryEnd;
			story.Type = StoryType.CHARACTER;
			story.CharacterId = _selectedCharacterId;
			// Plays the new-character story id from the response in VR mode; OnStoryEnd runs when
			// it ends.
			story.StoryDataId = storyStatus.newCharaStoryId;
			story.IsVR = true;
			manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.STORY_VIEW, story);
		}

		protected void OnStoryEnd(bool isSuccess, RewardDto rewards)
		{
			// Re-enters this display for the same character and passes the story's rewards, so
			// OnHomeEnableComplete shows them in the rewards popup; isSuccess is not consulted.
			var param = new CharacterDisplayParameter();
			param.SelectedCharacterId = _selectedCharacterId;
			param.Rewards = rewards;
			manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CHARACTER, param);
		}
	}
}
