/*
 * Drives the top training screen: it derives three button states from the shared status list,
 * refreshes them every frame, and turns button presses and character taps into a new
 * TrainingActiveParameter handed to the display's Change. Activation runs only for the TOP type,
 * moving the camera when arriving from certain screens, enabling buttons, playing the view's
 * entrance animation and then a tutorial prompt when the display is in its main tutorial. Each
 * action hides the UI, builds a frame list from the statuses and names the next screen type. All
 * state reads go through _parameter, which the base class's Change sets.
 */
using TalsaRa;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Home.Training
{
	/// <summary>
	/// Train top user interface controller.
	/// メインUIのScriptコントローラー
	/// </summary>
	public class TrainingTopUIController : TrainingUIControllerBase
	{
		[SerializeField]
		private TrainingTopUIView _view;	//Viewのinspector
		/// <summary>
		/// True when at least one status is not registered; false before any parameter has arrived.
		/// </summary>
		bool IsTraining {
			get {
				if (_parameter == null) {
					return false;
				}
				return _parameter.StatusList.List.Exists (data => data.isRegistered == false);
			}
		}

		/// <summary>
		/// True when any status has finished; drives the record button and which tutorial prompt
		/// plays.
		/// </summary>
		bool IsComplete {
			get {
				if (_parameter == null) {
					return false;
				}
				return _parameter.StatusList.List.Exists (status => status.isComplete == true);
			}
		}

		/// <summary>
		/// True when any status is still in training, which enables the cheer button.
		/// </summary>
		bool IsCheer
		{
			get {
				if ( _parameter == null)
				{
					return false;
				}
				return _parameter.StatusList.List.Exists(status => status.isTraining == true );
			}
		}

		private void Start()
		{
			// The view only forwards clicks to these Actions, so without this wiring its buttons
			// do nothing.
			this._view.OnCheerButtonClickAction = OnCheer; //応援のアクションを登録
			this._view.OnTrainingButtonClickAction = OnTraining; //トレーニングのアクションを登録
			this._view.OnCompleteButtonClickAction = OnComplete; //記録のアクションを登録
		}

		void Update()
		{
			// Re-evaluated every frame so button states follow status changes pushed in through
			// UpdateUIData without a screen change.
			this._view.TrainingButtonEnable( IsTraining ); //トレーニングのボタンはメンバーが選択されているとボタンが押せる
			this._view.CompleteButtonEnable( IsComplete ); //記録ボタンは情報が更新されていると押せる
			this._view.CheerButtonEnable(IsCheer);
		}

		protected override void OnModelTouche(TrainingCharacter character)
		{
			// Taps without a character are logged and ignored before any status lookup.
			if (character == null) {
				Debug.LogError("モデルがありません");
				return;
			}
			TapCharacterACtion(character.CharacterId);
		}
        /// <summary>
        /// Called by the TrainingTop display when it is disabled. Hides the UI.
        /// </summary>
		public override void OnTrainingDisplayDisable ()
		{
			_view.ExecuteUIHide();
		}

        /// <summary>
        /// Whether the argument type display UI.
        /// </summary>
		protected override bool IsActiveUIType (TrainingDefine.TRAINING_UI_TYPE type)
		{
			return type == TrainingDefine.TRAINING_UI_TYPE.TOP;
		}

		protected override void SetupOnActiveUI(TrainingActiveParameter parameter)
		{
			// Base setup runs first, then the buttons are moved off-screen so they can slide in
			// later during OnActiveUI.
			base.SetupOnActiveUI(parameter);
			_view.UIHide ();
		}

		protected override void SetupOnInActiveUI ()
		{			
			// The view is hidden before the base destroys any spawned training animations.
			_view.UIHide();
			base.SetupOnInActiveUI ();
		}

		protected override IEnumerator OnActiveUI ()
		{
			// The camera step finishes before buttons are enabled and the entrance animation
			// plays.
			yield return CameraStep (); //カメラ移動

			_view.TrainingButtonEnable( IsTraining ); //トレーニングのボタンはメンバーが選択されているとボタンが押せる
			_view.CompleteButtonEnable( IsComplete ); //記録ボタンは情報が更新されていると押せる
			_view.CheerButtonEnable( IsCheer ); //応援ボタンはキャラの反応があったらButtonが押せる

			yield return _view.OnActiveUI( _parameter.StatusList );//UIを描画
            // チュートリアル時の吹き出し、ハイライトの生成
            if(_trainingTopDispaly.IsMainTutorial)
            {
                // Opened only after the entrance animation completes, so the highlight is placed
                // on buttons already back at their shown positions.
                PlayTutorial();
            }
		}

		protected override IEnumerator OnInActiveUI ()
		{
            if(_trainingTopDispaly.IsMainTutorial)
            {
                HideTutorial();
            }
			// The base coroutine is returned rather than yielded, so the caller runs it directly.
			return base.OnInActiveUI ();
		}

		protected IEnumerator CameraStep()
		{
			Debug.Log (TrainingHelper.Message (string.Format ("トレーニングTOPカメラ移動条件 {0}", _trainingTopDispaly.FromUI)));
			// Arriving from NONE, TOP, SELECT, START or CHEER leaves characters and camera as they
			// are; any other source type rotates each character and then waits for the camera
			// reset.
			switch (_trainingTopDispaly.FromUI) {
			case TrainingDefine.TRAINING_UI_TYPE.NONE :
			case TrainingDefine.TRAINING_UI_TYPE.TOP:
			case TrainingDefine.TRAINING_UI_TYPE.SELECT:
			case TrainingDefine.TRAINING_UI_TYPE.START:
			case TrainingDefine.TRAINING_UI_TYPE.CHEER:
				yield break;
			default:
				foreach (var status in _parameter.StatusList.List) {
					// Unfinished characters turn to -15 degrees on the y axis and finished ones to
					// 0; two statuses with only the second complete give -15 and 0.
					float angle = status.isComplete == false ? -15.0f : 0.0f;
					MonoBehaviourSingleton<TrainingCharacterManager>.Instance.CharacterRotation (status.CharacterId,
						TrainingDefine.CharacterRotationDulation, null, new Vector3 (0, angle, 0));
				}
				Debug.Log (TrainingHelper.Message (string.Format ("トレーニングTOPカメラ移動")));
				yield return MonoBehaviourSingleton<TrainingCharacterManager>.Instance.DefaultCameraPosition(1.0f, null);
				break;
			}
		}

		/// <summary>
		/// UIを非表示にする
		/// </summary>
		protected override void UIHide()
		{
			// Hides the whole display through the base, then this view's buttons.
			base.UIHide();
			this._view.UIHide();
		}

		private void OnTraining()
		{
			if (IsTraining == false) {
				return;
			}
			UIHide ();

			List<TrainingFrameInfo> trainingList = new List<TrainingFrameInfo> ();

			// Only registered statuses become frames, with no TrainingId; three statuses of which
			// two are registered give a two-frame list for the SELECT screen.
			foreach (var status in _parameter.StatusList.List) {
				if (status.isRegistered) {
					trainingList.Add (new TrainingFrameInfo (status.CharacterId, status.frameId ));
				}
			}
			TrainingActiveParameter param = new TrainingActiveParameter (
				frameList:	trainingList, 
				list:		_parameter.StatusList, 
				type:		TrainingDefine.TRAINING_UI_TYPE.SELECT );

			_trainingTopDispaly.Change (param);
		}

		private void OnCheer()
		{
			if ( IsCheer == false ) {
				return;
			}
			// Unlike the other actions, only this view is hidden; the base UIHide that hides the
			// whole display is not called.
			this._view.UIHide();
			_trainingTopDispaly.Change(TrainingDefine.TRAINING_UI_TYPE.CHEER);
		}

		private void OnComplete()
		{
			if ( IsComplete == false) {
				return;
			}
			UIHide ();
			
			List<TrainingFrameInfo> completeList = new List<TrainingFrameInfo> ();

			// Completes supplies the finished statuses, and each frame here carries its
			// TrainingId, unlike the SELECT list.
			foreach (var status in _parameter.StatusList.Completes) {
				completeList.Add (new TrainingFrameInfo (status.CharacterId, status.frameId, status.TrainingId ));
			}

			TrainingActiveParameter param = new TrainingActiveParameter (
				frameList: completeList, 
				list: _parameter.StatusList, 
				type: TrainingDefine.TRAINING_UI_TYPE.COMPLETE);

			_trainingTopDispaly.Change (param);
		}

		void TapCharacterACtion(string characterId)
		{
			// Looks up the tapped character's status; an unfinished one opens FOCUS and a finished
			// one opens COMPLETE, each with a single-frame list.
			var data = _parameter.StatusList.List.Find (x => x.CharacterId == characterId);

			TrainingDefine.TRAINING_UI_TYPE type = data.isComplete == false ? TrainingDefine.TRAINING_UI_TYPE.FOCUS
												 : TrainingDefine.TRAINING_UI_TYPE.COMPLETE;
			List<TrainingFrameInfo> list = new List<TrainingFrameInfo>();
			list.Add(new TrainingFrameInfo(characterId, data.frameId, data.TrainingId));
			TrainingActiveParameter param = new TrainingActiveParameter(
				frameList: list,
				list: _parameter.StatusList,
				type: type
			);

			_trainingTopDispaly.Change(param);
		}

        /// <summary>
        /// タップで発生するチュートリアルの設定
        /// </summary>
        public void PlayTutorial()
        {
            // Picks the prompt by status: the record-button prompt if anything has finished,
            // otherwise the cheer-button prompt.
            if(IsComplete)
            {
                PlayTutorial2();
            }
            else
            {
                PlayTutorial1();
            }
        }
        // 応援出来るキャラがいる場合
        public void PlayTutorial1()
        {
            TrainingUIButton button = _view.GetCheerButton();

		    TutorialInfoController controller = _trainingTopDispaly.GetTutorialController();
		    // Opens the controller, shows the localized speech, and in the callback passed as
		    // OpenSpeak's fourth argument highlights the cheer button at its widget's size.
		    controller.OpenController(() => {
                controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.24"), 0.0f, null,() => {
                    // The world position is set first so the mask's localPosition, read next, is
                    // the button's position in the mask's parent space.
                    controller.Highlight.MaskTransform.position = button.transform.position;
                    controller.OpenHighlight(button.GetWidget().width, button.GetWidget().height, 
                                         controller.Highlight.MaskTransform.localPosition, TutorialHighlight.ArrowType.LARGE, 
                                            TutorialHighlight.ArrowDirection.DOWN);
                    controller.SetActiveHighlightOutsideCollider(true);
                });
            });
        }

        // 全トレーニングが完了した場合
        public void PlayTutorial2()
        {
            TrainingUIButton button = _view.GetCompleteButton();

            TutorialInfoController controller = _trainingTopDispaly.GetTutorialController();
            controller.OpenController(() => {
                // Same as the cheer prompt but for the record button, with the highlight placed in
                // OpenSpeak's third-argument callback and the outside collider enabled in the
                // fourth.
                controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.26"), 0.0f, () => {
                    controller.Highlight.MaskTransform.position = button.transform.position;
                    controller.OpenHighlight(button.GetWidget().width, button.GetWidget().height,
                                        controller.Highlight.MaskTransform.localPosition, TutorialHighlight.ArrowType.LARGE,
                                        TutorialHighlight.ArrowDirection.DOWN);
                    }, () => {
                    controller.SetActiveHighlightOutsideCollider(true);
                });
            });
        }

    }
}
