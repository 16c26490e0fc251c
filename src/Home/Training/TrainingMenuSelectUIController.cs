/*
 * Drives the screen where the player drags characters from a thumbnail list onto training menus
 * before starting. Pending picks are kept in a TempSelectCharacterList capped at three minus the
 * number of characters already training. The view's press, release and drop handlers add, move or
 * remove entries and keep the count label and start button in step. Starting pairs the picks with
 * free frame IDs and sends the multi-start request. On success it loads models and motions, then
 * switches to the start UI. In the main tutorial, speech and highlights guide the first drag and
 * then the start button.
 */
namespace Home.Training
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using Dalnomex.Api;
	using System;
	using TalsaRa;
	using Dalnomex;
	using Network;

	/// <summary>
	/// トレーニングセレクト画面
	/// </summary>
	public class TrainingMenuSelectUIController : TrainingUIControllerBase
	{

		#region Propety
		/// <summary>
		/// 選択数
		/// </summary>
		private int selectNumber
		{
			get
			{
				// Frames already training plus pending picks. For example, 1 in FrameList and 2
				// picked gives 3, which blocks further drops.
				return _parameter.FrameList.Count + _tempSelectList.Count;
			}
		}

		#endregion Propety

		#region Field

		[SerializeField]
		private TrainingMenuSelectUIView _view;

		private TempSelectCharacterList _tempSelectList;

		/// <summary>
		/// Set by the icon drop handler, which has already turned drag-drop mode off.
		/// OnIconReleaseAction then skips its own call and clears the flag.
		/// </summary>
		private bool _icondragdroprelease = false;

		[SerializeField]
		private UIWidget _tutorialHighLightArea = default;

		#endregion Field

		#region Method

		/// <summary>
		/// オブジェクトを渡されて捜査を行う
		/// trueならば処理を実行、falseならばスルー
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		protected override bool IsActiveUIType(TrainingDefine.TRAINING_UI_TYPE type)
		{
			return type == TrainingDefine.TRAINING_UI_TYPE.SELECT;
		}

		/// <summary>
		/// UI表示前に実行する処理
		/// </summary>
		protected override void SetupOnActiveUI(TrainingActiveParameter parameter)
		{
			/// トレーニング開始画面以外からセレクト画面に遷移するときはカメラが移動しているので戻って始める
			if (_trainingTopDispaly.FromUI == TrainingDefine.TRAINING_UI_TYPE.START)
			{
				TrainingCharacterManager.Instance.GoingCameraPosition();
			}
			// そもそもトレーニングセレクト画面は遷移先ではないので
			_trainingTopDispaly.SetBackButtonActive(false);
		}

		/// <summary>
		/// UIが非表示にされる前に実行する処理
		/// </summary>
		protected override void SetupOnInActiveUI()
		{
			_view.UIHide();
		}

		/// <summary>
		/// UIの表示処理
		/// </summary>
		/// <returns></returns>
		protected override IEnumerator OnActiveUI()
		{
			// セレクト可能数
			int max = 3 - _parameter.StatusList.TrainingMemberCount;
			// A new list on each activation discards picks from an earlier visit. With 1 character
			// training, max is 2.
			_tempSelectList = new TempSelectCharacterList(max);

			// UI初期化
			_view.Initialize(_parameter);
			// Handlers are assigned rather than added, so repeated activations replace them
			// instead of stacking.
			_view.OnThumbnailPressHandler = OnThmbnailPressAction;
			_view.OnThumbnailReleaseHandler = OnReleasedAction;
			_view.OnThumbnailDragDropStartHandler = OnThmbnailDragDropStartAction;
			_view.OnThumbnailDragDropReleaseHandler = OnThumbnailDragDropReleaseAction;
			_view.OnIconPressHandler = OnIconPresAction;
			_view.OnIconReleaseHandler = OnIconReleaseAction;
			_view.OnSDIconDragDropReleaseHandler = OnIconDragDropReleseAction;
			_view.OnStartButtonClickHandler = OnStart;

			// Stays disabled until the first successful drop enables it.
			_view.SetStartButtonEnable(false);

			// チュートリアルでないかつ下層から遷移してきたときはフェードアウトさせてからUIを開く

			var IsfadeOut = _trainingTopDispaly.FromUI != TrainingDefine.TRAINING_UI_TYPE.NONE;
			Debug.Log(TrainingHelper.Message("フェードアウト使います "+IsfadeOut));
			// Any FromUI other than NONE fades to black and resets the camera before the view is
			// shown. From NONE, the view appears at once.
			if (IsfadeOut)
			{
				// 前処理戻し（カメラポジションなど）
				yield return _trainingTopDispaly.FadeOutBlack(
					() =>
					{
					// ポジションをデフォルトへ
					TrainingCharacterManager.Instance.GoingCameraPosition();

						// カード表示
						_view.Show();
					}
				);
			}
			else
			{
				_view.Show();
			}


			if (_parameter.StatusList.CharacterExist)
			{
				_trainingTopDispaly.SetBackButtonActive(true);
				// トレーニングTOPクラスに戻るボタンの実装内容を渡す
				_trainingTopDispaly.SetBackButtonOnUI(OnBackAction);
			}
			else
			{
				// 一覧から遷移してきたとき戻りボタンいらないので
				_trainingTopDispaly.SetBackButtonActive(false);
			}

			if (_trainingTopDispaly.IsMainTutorial)
			{
				PlayTutorial1();
			}
		}

		/// <summary>
		/// UI非表示処理時の処理
		/// ここでは単純なUIの操作のみを許可
		/// </summary>
		/// <returns></returns>
		protected override IEnumerator OnInActiveUI()
		{

			if (_trainingTopDispaly.IsMainTutorial)
			{
				ResetTutorialSetting();
				HideTutorial();
			}

			// This method has no yield, so the tutorial reset runs immediately when it is called,
			// and the base coroutine is only returned.
			return base.OnInActiveUI();
		}

		/// <summary>
		/// 戻るボタンを押した際の処理
		/// </summary>
		private void OnBackAction()
		{
			StartCoroutine(BackTopUI());
		}

		/// <summary>
		/// トレーニングUIに戻る
		/// </summary>
		/// <returns></returns>
		private IEnumerator BackTopUI()
		{

			// フェードアウトさせてからUIクラスへ渡す.
			yield return _trainingTopDispaly.FadeOutBlack(
				() =>
				{
					// ポジションをデフォルトへ
					TrainingCharacterManager.Instance.DefaultCameraPosition();

					// The camera reset and the switch to TOP both happen inside the fade callback,
					// while the screen is black.
					_trainingTopDispaly.Change(TrainingDefine.TRAINING_UI_TYPE.TOP);
				}
			);


		}

		/// <summary>
		/// トレーニングセレクト画面のキャラ選択
		/// </summary>
		/// <param name="thmbnail"></param>
		private void OnThmbnailPressAction(TrainingDragDropCharacter thmbnail)
		{
			return;
		}

		/// <summary>
		/// キャラ一覧のドラッグドロップ操作開始
		/// </summary>
		/// <param name="thmbnail"></param>
		private void OnThmbnailDragDropStartAction(TrainingDragDropCharacter thmbnail)
		{
			_view.ChangeDragDropMode(true);
		}

		/// <summary>
		/// キャラ選択(離した時)
		/// </summary>
		/// <param name="thmbnail"></param>
		private void OnReleasedAction(TrainingDragDropCharacter thmbnail)
		{
			return;

		}

		/// <summary>
		/// キャラ一覧から選択したときの処理
		/// </summary>
		/// <param name="characterId"></param>
		/// <param name="trainingId"></param>
		private void OnThumbnailDragDropReleaseAction(string characterId, string trainingId)
		{
			_view.ChangeDragDropMode(false);

			// A drop missing either ID only ends drag-drop mode.
			if (string.IsNullOrEmpty(characterId) || string.IsNullOrEmpty(trainingId))
			{
				return;
			}

			// Caps training plus pending at three in total.
			if (selectNumber >= 3)
			{
				return;
			}

			// Add returns false for a character already pending or a full list. The view updates
			// below run either way.
			_tempSelectList.Add(characterId, trainingId);

			_view.Selected(trainingId, characterId);

			_view.SelectedLabelUpdate(selectNumber);

			_view.SetStartButtonEnable(true);

			if (_trainingTopDispaly.IsMainTutorial)
			{
				PlayTutorial2();
			}
		}

		/// <summary>
		/// トレーニング項目をから選択したときの処理
		/// </summary>
		/// <param name="icon"></param>
		private void OnIconPresAction(TrainingCharacterIcon icon)
		{
			_view.ChangeDragDropMode(true);
		}

		/// <summary>
		/// セレクト済みトレーニング項目アイコンを離したとき
		/// </summary>
		/// <param name="icon"></param>
		private void OnIconReleaseAction(TrainingCharacterIcon icon)
		{
			if (!_icondragdroprelease)
			{
				_view.ChangeDragDropMode(false);
			}
			_icondragdroprelease = false;

			// Any dragged character copy left under the icon is removed.
			var sddrag = icon.GetComponentInChildren<TrainingDragDropCharacter>();
			if (sddrag != null)
			{
				Destroy(sddrag.gameObject);
			}
		}

		/// <summary>
		/// 選択したアイコンを移し替えるもしくは解除する
		/// </summary>
		/// <param name="characterId"></param>
		/// <param name="training"></param>
		private void OnIconDragDropReleseAction(string characterId, TrainingDragDropTraining training)
		{
			_icondragdroprelease = true;
			_view.ChangeDragDropMode(false);

			// A null target means the icon was dropped outside any menu, which deselects the
			// character.
			if (training == null)
			{
				OnCharacterRelease(characterId);
				return;
			}

			_view.TransferSDIcon(characterId, training);

			// 裏のリストも更新
			_tempSelectList.Change(characterId, training.TrainingId);
		}

		/// <summary>
		/// セレクト済みトレーニングアイコン解除
		/// </summary>
		/// <param name="characterId"></param>
		private void OnCharacterRelease(string characterId)
		{
			// 画面リストの項目消去
			_view.SelectedRelease(characterId);

			// 裏のリストの項目消去
			_tempSelectList.Release(characterId);

			_view.SelectedLabelUpdate(selectNumber);

			// With no pending picks left, starting is disabled again.
			if (_tempSelectList.Count == 0)
			{
				_view.SetStartButtonEnable(false);
			}
		}

		/// <summary>
		/// トレーニングスタート
		/// </summary>
		private void OnStart()
		{
			if (_tempSelectList.Count == 0)
			{
				Debug.LogError("No Selected!");
				return;
			}

			// Blocks repeated presses while the request runs. The frame IDs "1" to "3" not found
			// by a substring test on existing frame IDs are paired in order with the pending
			// picks. For example, with frame "2" in use and two picks, the picks get "1" and "3".
			// Extra picks beyond the free IDs are dropped by GetRequestParam.
			_view.SetStartButtonColliderActive(false);

			// スタートボタンを押したときの処理
			List<string> frameIds = new List<string>()
			{
				"1",
				"2",
				"3"
			};

			// 一応重複チェック
			frameIds.RemoveAll(
				id => _parameter.FrameList.Exists(f => f.FrameId.Contains(id))
			);

			// リクエスト用のリストに変換
			List<TrainingFrameInfo> request = _tempSelectList.GetRequestParam(frameIds);

            // API呼び出し
            StartCoroutine(RequestTrainingStart(request));

			// チュートリアル終了
			if (_trainingTopDispaly.IsMainTutorial)
			{
				HideTutorial();
			}

            // Re-enabled at the end of RequestTrainingStart, on both its failure and success
            // paths.
            _trainingTopDispaly.SetFooterEnableCollider(false);
        }

		/// <summary>
		/// トレーニングスタートAPI実行
		/// </summary>
		/// <param name="list"></param>
		/// <returns></returns>
		private IEnumerator RequestTrainingStart(List<TrainingFrameInfo> list)
		{
			bool isSuccess = false;
			yield return StartCoroutine(RequestTrainingStart(list,
				success =>
				{
					if (success)
					{
						isSuccess = true;
					}
				}));

			// On failure the start button and footer accept input again, so the player can retry.
			if (!isSuccess)
			{
				_view.SetStartButtonColliderActive(true);
				_trainingTopDispaly.SetFooterEnableCollider(true);
				yield break;
			}

			// The status is refreshed before the models and motions load, once the start
			// request has succeeded.
			yield return _trainingTopDispaly.TrainingStatusUpdate(list);

			// モデルを読み込む
			yield return _trainingTopDispaly.ModelLoad(list);

			// モーションを読み込む
			yield return _trainingTopDispaly.TrainingMotionLoad(list);

			// Warm-up runs only after models and motions have loaded.
			_trainingTopDispaly.WarmingUp(list, 0.0f);

			// A half-second pause separates the warm-up from the switch to the start UI.
			yield return new WaitForSeconds(0.5f);

			TrainingActiveParameter parameter = new TrainingActiveParameter(list, _parameter.StatusList, TrainingDefine.TRAINING_UI_TYPE.START);
			_trainingTopDispaly.Change(parameter);

			_trainingTopDispaly.SetFooterEnableCollider(true);
        }

		/// <summary>
		/// /training/multi-start処理部分
		/// _trainingTopDisplay依存は_ValidationAndConvertInfo内だけです
		/// </summary>
		/// <param name="request"></param>
		/// <param name="Onfinished"></param>
		/// <returns></returns>
		private IEnumerator RequestTrainingStart(List<TrainingFrameInfo> request, System.Action<bool> Onfinished)
		{
			// API実行
			yield return StartCoroutine(
				TrainingHelper.ExectuteMultiStartAPI(
					Onfinished,
					request,
					(dto, user) => _ValidationAndConvertInfo(dto, user)
				)
				);
		}

		/// <summary>
		/// トレーニングスタートapi[multi-start]のレスポンスの検証
		/// </summary>
		/// <param name="dto"></param>
		/// <param name="user"></param>
		/// <returns></returns>
		private bool _ValidationAndConvertInfo(TrainingMultiStartResponseDto dto, UserTrainingResponseDto user)
		{
			bool SUCCESS = true;

			if (dto == null || user == null)
			{
				return false;
			}
			// Same rule as the complete screen: both responses must exist and dto.success must be
			// true.
			return dto.success == SUCCESS;
		}

		#region Tutorial

		/// <summary>
		/// キャラ選択チュートリアル
		/// </summary>
		public void PlayTutorial1()
		{
			StartCoroutine(Tutorial1Coroutine());
		}

		/// <summary>
		/// トレーニング選択チュートリアル
		/// </summary>
		public void PlayTutorial2()
		{
			var button = _view.GetStartButton();
			var controller = _trainingTopDispaly.GetTutorialController();

			// Stops the drag hint from the first tutorial step before moving the highlight.
			controller.EndMotionAssist();

			controller.CloseHighlight();
			controller.SetActiveHighlightOutsideCollider(false);

			controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.23"), 0, null,
				() => { controller.SetActiveHighlightOutsideCollider(true); });
			// The mask is moved to the button's world position, and its resulting localPosition is
			// passed to OpenHighlight.
			controller.Highlight.MaskTransform.position = button.transform.position;
			controller.OpenHighlight(
				button.widget.width,
				button.widget.height,
				controller.Highlight.MaskTransform.localPosition,
				TutorialHighlight.ArrowType.LARGE,
				TutorialHighlight.ArrowDirection.DOWN
			);
		}

		/// <summary>
		/// キャラ選択チュートリアル
		/// </summary>
		/// <returns></returns>
		private IEnumerator Tutorial1Coroutine()
		{
			FavoriteListResponseDto responseDto = null;
			FavoriteListConnection connection = new FavoriteListConnection(dto =>
			{
				if (dto != null)
				{
					responseDto = dto;
					return true;
				}
				return false;
			});
			yield return connection;
			// If the favorites request fails, the tutorial guidance is not shown.
			if (!connection.IsSuccess)
			{
				yield break;
			}

			// 左のサムネの
			string id = responseDto.list[0].character_id;
			var info = DalnomexDataManager.GetMaster().GetCharacterInfo(id);

			// Scrolls the thumbnail list to the first favorite and locks scrolling, so that cell
			// stays where the motion assist starts.
			var cell = _view.GetCharacterThumbnailList().SetScrollPosition(id);
			_view.GetCharacterThumbnailList().ScrollDisable();
			_view.GetCharacterThumbnailList().CharacterColliderDisable(id);

			// チュートリアル対象以外のタッチをブロックさせるためにフィルターをつける
			_view.GetMenuList().SetMenuColliderActive(false);

			// ドロップする場所
			var menuPos = _trainingTopDispaly.transform.InverseTransformPoint(_view.GetMenuList().GetMenuPosition());

			var controller = _trainingTopDispaly.GetTutorialController();

			controller.OpenController(() =>
			{
				controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.22", info.name.ja), -300, null, () =>
				{
					controller.SetActiveHighlightOutsideCollider(true);
					controller.Highlight.MaskTransform.position = _tutorialHighLightArea.transform.position;
					controller.OpenHighlight(_tutorialHighLightArea.width, _tutorialHighLightArea.height, controller.Highlight.MaskTransform.localPosition,
					TutorialHighlight.ArrowType.NONE, TutorialHighlight.ArrowDirection.NONE);
					// The assist animates from that thumbnail cell to the menu position, which was
					// converted into the top display's local space.
					controller.StartMotionAssist(cell.transform, new Vector2(menuPos.x, menuPos.y), 0f, false);
				}
				);
			});

		}

		/// <summary>
		/// チュートリアル終了後のみ行う設定の初期化
		/// </summary>
		private void ResetTutorialSetting()
		{
			// Undoes the scroll lock and the menu collider block that Tutorial1Coroutine set up.
			_view.GetCharacterThumbnailList().ResetScroll();
			_view.GetMenuList().SetMenuColliderActive(true);
		}

		#endregion Tutorial

		#endregion Method
	}
}
