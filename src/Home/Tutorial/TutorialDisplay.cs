/*
 * Runs the tutorial screen on the home scene. Each time the display is enabled, it reads the saved
 * MAIN checkpoint into _progress. SetView then uses the user's tutorial step to pick the
 * background, the BGM and the visible subview. When enabling completes, PlayTutorial uses the same
 * step and checkpoint to start that step's action. Step 0 shows the policy and sound windows, or
 * resumes the asset download. Step 1 builds a swipeable character carousel whose confirmation
 * hands off to the tutorial manager. Later steps call the manager's story methods directly, or
 * first show the VR description or the name change window.
 */
using UnityEngine;
using System.Collections.Generic;
using Network;
using System.Collections;
using GameEnum;
using TalsaRa;
using Home.Character;
using Dalnomex;
using Dalnomex.Api;
using Character;

// ホーム：チュートリアル
namespace Home.Tutorial
{
	public class TutorialDisplay: HomeDisplayBase
	{
		private enum ViewMode
		{
			NONE,
			CHARA_SELECT,
			DOWNLOAD,
		}

		[SerializeField] private TutorialCharaSelectView _charaSelectView;
		[SerializeField] private TutorialDownloadView _downloadViewVertical;
		[SerializeField] private TutorialDownloadView _downloadViewHorizontal;

		[SerializeField] private PolicyWindow _policyWindow;	
		[SerializeField] private FavoriteConfirmWindow _favoriteWindow;
		[SerializeField] private TutorialNameChangeWindow _nameChangeWindow;
		[SerializeField] private SoundConfirmWindow _soundWindow;

		private HomeTutorialManager _tutorialManager = null;

		private GameEnum.TutorialProgress _progress;

		public override void OnStart()
		{
			// The display is registered under the TUTORIAL state and starts hidden. The cached
			// tutorial manager is used by every later step.
			RegisterScene(HomeSceneManager.DisplayState.TUTORIAL);
			_tutorialManager = manager.TutorialManager;
			SetActive(false);
		}

		protected override IEnumerator OnHomeEnableStartCoroutine()
		{
			// Read before SetView because both SetView and PlayTutorial branch on this value, so
			// they must see the same checkpoint.
			this._progress = _tutorialManager.GetProgress(HomeTutorialManager.TutorialProgressKey.MAIN);
			this.SetView();
			// This test reads the step from the manager's TutorialInfo, while SetView reads it
			// from the user data. The setup is awaited so the carousel is built within this enable
			// coroutine.
			if (_tutorialManager.TutorialInfo.step == 1)
			{
				yield return this.StartCoroutine(this.FavoriteSelectViewSetupCroutine());
			}
			yield return 0;
		}

		protected override void OnHomeEnableComplete()
		{
			this.PlayTutorial();
		}

		protected override void OnHomeDisableComplete()
		{
			if(_charaSelectView.IsActive == true)
			{
				_charaSelectView.KillArrowAnimation();
			}
		}

		private void SetView()
		{
			// Step 0 at CHECK_POINT_2 starts with BGM muted, and DownloadCoroutine later fades BGM
			// in after the download. Any other step-0 checkpoint uses MYPAGE.
			switch(DalnomexDataManager.GetUser().tutorial.step)
			{
			case 0:
				// チュートリアル前
				this.backgroundType = HomeSceneManager.BackgroundType.QUEST;
				this.SetViewMode(ViewMode.NONE);
				if(this._progress == GameEnum.TutorialProgress.CHECK_POINT_2)
				{
					this.bgmType = HomeSceneManager.BGMType.MUTE;
				}
				else
				{
					this.bgmType = HomeSceneManager.BGMType.MYPAGE;
				}
				break;
			case 1:
				// マップ起動からキャラ会話選択
				this.bgmType = HomeSceneManager.BGMType.MYPAGE;
				// Step 1 enables the background controller and switches to HOME3D, so the 3D stage
				// loaded in FavoriteSelectViewSetupCroutine has a background to appear in.
				this.manager.backgroundController.gameObject.SetActive(true);
				this.backgroundType = HomeSceneManager.BackgroundType.HOME3D;
				this.manager.ui.background.ChangeBackGround(HomeSceneManager.BackgroundType.HOME3D, false);
				this.SetViewMode(ViewMode.CHARA_SELECT);
				break;
			default:
				// チュートリアル完了後
				this.bgmType = HomeSceneManager.BGMType.MYPAGE;
				this.manager.backgroundController.gameObject.SetActive(true);
				this.backgroundType = HomeSceneManager.BackgroundType.QUEST;
				this.SetViewMode(ViewMode.NONE);
				break;
			}
		}

		private void PlayTutorial()
		{
			// Step 0 acts only at NONE or CHECK_POINT_2; any other checkpoint does nothing. Step 1
			// does nothing here because the carousel and OnFavoriteConfirm drive it. Steps above 8
			// do nothing. Example: step 6 at CHECK_POINT_9 runs Step7StoryCoroutine, while step 6
			// at any other checkpoint shows the VR description.
			switch(DalnomexDataManager.GetUser().tutorial.step)
			{
			case 0:
				if(this._progress == GameEnum.TutorialProgress.NONE)
				{
					this.StartCoroutine(this.Step0WindowCoroutine());
				}
				else if(this._progress == GameEnum.TutorialProgress.CHECK_POINT_2)
				{
					// ダウンロードを再開
					this.StartCoroutine(this.DownloadCoroutine());
				}
				break;
			case 1:
				// お気に入りキャラクター選ぶ
				break;
			case 2:
				// クエスト初回挑戦
				this.manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.QUEST_TOP, null, null, false);
				break;
			case 3:
				this.manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.QUEST_TOP, null, null, false);
				break;
			case 4:
				// クエスト終了 クエスト終了 バイクアイテム入手
				this._tutorialManager.Step4Story();
				break;
			case 5:
				// メイン画面 最初のタップ
				if(this._progress == GameEnum.TutorialProgress.CHECK_POINT_8)
				{
					this.ShowVRDescription();
				}
				else
				{
					this._tutorialManager.Step5Story();
				}
				break;
			case 6:
				// VR説明終了 クエスト終了 二度目のタップ
				if(this._progress == GameEnum.TutorialProgress.CHECK_POINT_9)
				{
					this.StartCoroutine(this._tutorialManager.Step7StoryCoroutine());
				}
				else
				{
					this.ShowVRDescription();
				}
				break;
			case 7:
				// 名前変更 リザルト終了 CD購入説明
				if(this._progress == GameEnum.TutorialProgress.CHECK_POINT_10)
				{
					this.SetUserName();
				}
				else
				{
					this.StartCoroutine(this._tutorialManager.Step7StoryCoroutine());
				}
				break;
			case 8:
				// チュートリアル終了
				this._tutorialManager.Step8Story();
				break;
			}
		}

		private void OnFlickEvent( TalsaRa.InputManager.Direction flickDirection )
		{
			// Flicking left triggers the right arrow and flicking right triggers the left arrow,
			// so the carousel follows the swipe. Up and down flicks are ignored.
			switch (flickDirection)
			{
			case TalsaRa.InputManager.Direction.LEFT:
				this._charaSelectView.OnRightArrowButton();
				break;
			case TalsaRa.InputManager.Direction.RIGHT:
				this._charaSelectView.OnLeftArrowButton();
				break;
			default:
				break;
			}
		}

		private void SetViewMode(ViewMode mode)
		{
			// Each view is both moved on or off screen and toggled, so NONE hides both views. The
			// horizontal download view is always kept inactive.
			this._charaSelectView.SetActivePosition(mode == ViewMode.CHARA_SELECT);
			this._charaSelectView.SetActive(mode == ViewMode.CHARA_SELECT);

			// 縦表示で固定するので_downloadViewHorizontalは使用しません
			this._downloadViewVertical.SetActivePosition(mode == ViewMode.DOWNLOAD);
			this._downloadViewVertical.SetActive(mode == ViewMode.DOWNLOAD);

			this._downloadViewHorizontal.SetActive(false);
		}
		
		//--------------------------------------------------------------

		private IEnumerator Step0WindowCoroutine()
		{
			// 利用規約・プライバシーポリシー
			_policyWindow.OpenWindow(this.gameObject);
			// Polls once per frame. The sound window opens only after the policy window has
			// closed.
			while (!this._policyWindow.IsClosed) {
				yield return 0;
			}
			this._soundWindow.OpenWindow(this.gameObject);
			while (this._soundWindow.IsClosed == false)
			{
				yield return 0;
			}
			// The checkpoint is saved before the prologue. After this, PlayTutorial's step-0
			// branch no longer matches NONE, so the two windows are not shown again.
			this._tutorialManager.SetProgress(HomeTutorialManager.TutorialProgressKey.MAIN, GameEnum.TutorialProgress.CHECK_POINT_1);
			this._tutorialManager.Step0Prologue();
		}

		private IEnumerator DownloadCoroutine()
		{
			// The warning opens first. The asset list request and the list build run while it is
			// shown, and the download does not begin until the player closes it.
			DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(this.gameObject);
			window.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M)
				.SetTitle(Localize.Get("tutorial.window.warning.title"))
					.SetMessage(Localize.Get("tutorial.window.warning.download.message"))
						.AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, window.Close)
							.Open();

			List<string> downloadList = new List<string>();

			// アセットリスト
			TutorialAssetListConnection connection = new TutorialAssetListConnection((dto) => {
				if (dto == null)
				{
					return false;
				}
				downloadList.AddRange(dto.list);
				return true;
			});
			yield return connection;

			// キャラクター3D、イントロ、ボイス
			foreach (Network.CharacterInfo chara in DalnomexDataManager.GetMaster().characterList)
			{
				// Only one team is used in the tutorial (the first of GameEnum.Team, which has no Z-MIX), so only its assets are fetched.
				if (chara.team == GameEnum.Team.DOG)
				{
					// チュートリアルではZ-MIXでの使用を固定とする
					var charaModel = new CharacterModelSet();
					// The model set is built per character id, so the body, hair, face and
					// accessory names come from model data.
					charaModel.CreateModelSetBase(chara.characterId);

					// 参照されているアセットが増えるかもしれないのでモデルデータで取得
					downloadList.Add(charaModel.Body);
					downloadList.Add(charaModel.Hair);
					downloadList.Add(charaModel.Face);
					if(charaModel.Accessaries != null)
					{
						foreach(var acce in charaModel.Accessaries)
						{
							downloadList.Add(acce);
						}
					}

					downloadList.Add(DalnomexResourceDefine.Motion.GetHomeIdleMotion(chara.characterId));

					var intro = DalnomexResourceDefine.Motion.GetTutorialIntroMotion(chara.characterId);
					// Only the "_lp" name is queued, not the plain intro name returned above.
					downloadList.Add(intro + "_lp");
					downloadList.Add(DalnomexResourceDefine.Voice.GetTutorialCharaIntro(chara.characterId));

					// The face image is keyed by assetId, unlike the other entries, which use
					// characterId.
					downloadList.Add(DalnomexResourceDefine.Image.GetCharacterFace(chara.assetId));

					downloadList.Add(DalnomexResourceDefine.Motion.GetTutorialTouchMotion(chara.characterId));
					downloadList.Add(DalnomexResourceDefine.Motion.GetTutorialHeadTouchMotion(chara.characterId));

					downloadList.Add(DalnomexResourceDefine.Voice.GetTutorialCharaTouch(chara.characterId));
					downloadList.Add(DalnomexResourceDefine.Voice.GetTutorialCharaHeadTouch(chara.characterId));
				}
			}

			Debug.Log("download request : " + downloadList.Count + " files");

			// Waits until the warning window has been destroyed, at which point Unity's null check
			// on it becomes true.
			while(window != null)
			{
				yield return 0;
			}

			// BGM fades out and the global loading indicator is switched off for the download.
			// Both are restored only after RequestDownload finishes, and then step 0's story
			// starts.
			SoundManager.StopBGMFadeOut(0.5f);
			Loading.AssetLoadingManager.isEnable = false;

			this.SetViewMode(ViewMode.DOWNLOAD);
			yield return this.StartCoroutine(this._downloadViewVertical.RequestDownload(downloadList));

			Loading.AssetLoadingManager.isEnable = true;
			SoundManager.PlayBGMFadeIn(true, 0.5f);
			this.StartCoroutine(this._tutorialManager.Step0StoryCoroutine());
		}

		private IEnumerator FavoriteSelectViewSetupCroutine()
		{
			// ☆スワイプで左右移動
			InputManager.Instance.FlickCallback += OnFlickEvent;
			// The flick handler is subscribed here. OnFavoriteConfirm removes it, and the cancel
			// callback adds it back.
			InputManager.Instance.flickThresholdDistance = 30;
			// ☆ステージ登場１人め
			this.manager.ui.background.Load3DStage(DalnomexResourceDefine.Stage.PIROTI, null, false);
			this.manager.backgroundController.Set3DStageActive(true);
			this.manager.backgroundController.SetTransparent(false);

			// The confirm callback is set before the carousel is filled, so any confirmation
			// reaches OnFavoriteConfirm.
			this._charaSelectView.SetConfirmButton(OnFavoriteConfirm);

			List<Network.CharacterInfo> characters = new List<Network.CharacterInfo>();
			// キャラクターセレクト
			foreach (Network.CharacterInfo chara in DalnomexDataManager.GetMaster().characterList)
			{
				// Uses the same DOG filter as DownloadCoroutine, so only the characters whose
				// assets were fetched appear.
				if (chara.team == GameEnum.Team.DOG)
				{
					characters.Add(chara);
				}
			}

			yield return this.StartCoroutine(this._charaSelectView.SetView(characters));
		}

		private void OnFavoriteConfirm( Network.CharacterInfo info )
		{
			// Touch and flick input stay off while the confirm window is open. Accepting destroys
			// the carousel characters and starts step 1's story with the chosen id. Cancelling
			// turns touch and flick back on. The background becomes transparent once the window is
			// opened.
			this._charaSelectView.SetActiveCharacterTouch( false );
			InputManager.Instance.FlickCallback -= OnFlickEvent;
			
			this._favoriteWindow.OpenWindow(this.gameObject, 
				info,
				() => {
					this._charaSelectView.DestroyAllCharacter();

					this.StartCoroutine(this._tutorialManager.Step1StoryCoroutine( info.characterId ) );
				},
				() => {
					this._charaSelectView.SetActiveCharacterTouch( true );
					InputManager.Instance.FlickCallback += OnFlickEvent;
				}
			);
			this.manager.backgroundController.SetTransparent(true);
		}

		private void ShowVRDescription()
		{
			this.StartCoroutine(this.VRDescriptionCoroutine());
		}

		private IEnumerator VRDescriptionCoroutine()
		{
			manager.popupTutorialController.Show(PopupTutorialType.MAIN_VR, null);
			// Waits for the VR popup to close. On a gyro-blacklisted device, a warning window
			// follows and must be closed before Step6StoryCoroutine starts.
			while (manager.popupTutorialController.isShowing)
			{
				yield return 0;
			}

			if(GyroManager.IsBlackListDevice == true)
			{
				DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(this.gameObject);
				window.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
					.SetTitle(Localize.Get("tutorial.window.vr.warning.title"))
						.SetMessage(Localize.Get("tutorial.window.vr.warning.message"))
							.Open();

				yield return new WaitUntil(() => window == null);
			}

			this.StartCoroutine(this._tutorialManager.Step6StoryCoroutine());
		}

		private void SetUserName()
		{
			// Finishing the name change goes straight to Step8Story.
			this._nameChangeWindow.OpenWindow(this.gameObject, this._tutorialManager.TutorialInfo, () => {
				this._tutorialManager.Step8Story();
			});
		}
	}
}
