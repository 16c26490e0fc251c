/*
 * Shows and hides the top training screen's three buttons and member label. Awake caches each
 * button's local position; hiding shifts the buttons HIDE_DISTANCE to the left, and Show puts them
 * back and fades them in together with a DOTween sequence, enabling touch only after it finishes.
 * The controller sets per-button enabled states and assigns the click Actions that the button
 * handlers forward to.
 */
using TalsaRa;
using DG.Tweening;
using static DalnomexCommonAnimation;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using InvokeExtension = TalsaRa.InvokeExtension;
namespace Home.Training
{
	/// <summary>
	/// ボタンであるTrainingTopUIの表示とメニュー表示全般を行うスクリプト
	/// </summary>
	public class TrainingTopUIView : TrainingTopViewBase
	{
		[SerializeField]
		private GoTrainingSelectButton _trainingButton;
		[SerializeField]
		private TrainingUIButton _cheerButton;
		[SerializeField]
		private TrainingUIButton _completeButton;
		[SerializeField]
		private UILabel _trainingMemberLabel;
		public Action OnTrainingButtonClickAction;
		public Action OnCheerButtonClickAction;
		public Action OnCompleteButtonClickAction;

		/// <summary>
		/// Shown positions cached in Awake; every hide and show is computed from these, so they
		/// must be read before any hide moves the buttons.
		/// </summary>
		private Vector3		 _cheerButtonPos;
		private Vector3		 _trainingButtonPos;
		private Vector3		 _completeButtonPos;
		/// <summary>
		/// Hide offset on x; a button shown at x = 200 is parked at x = -800.
		/// </summary>
		private const float  HIDE_DISTANCE = 1000.0f;

		public bool EnableTouch{ get; private set;}
		#region initialize

		void Awake()
		{
			Initialize();
		}

		void Start()
		{
			_trainingButton.onClick	   = OnTraining; //押下アクションを追加
			// The trailing null reaches TrainingUIButton.Initialize as a null params array, so the
			// title is the plain localized text.
			_cheerButton.Initialize	   (OnCheer,	"training.active_cheer", null); //"training.active_cheer"は 表示テキストの辞書コード
			_completeButton.Initialize (OnComplete, "training.active_complete", null);//"training.active_complete"は 表示テキストの辞書コード
		}

		void Initialize()
		{
			_cheerButtonPos =	 _cheerButton.transform.localPosition;
			_trainingButtonPos = _trainingButton.transform.localPosition;
			_completeButtonPos = _completeButton.transform.localPosition;
		}

		#endregion

		#region アニメーションを考えて記述されたメソッド

		/// <summary>
		/// トレーニング UI表示時に呼ばれが ボタンの入場Animationが実装されてるので時間がかかる
		/// </summary>
		public IEnumerator OnActiveUI(TrainingStatusList StatusList)
		{
			Debug.Log(TrainingHelper.Message("OnActiveUI"));
			//キャラクター全て入場のframeを再生
			MonoBehaviourSingleton<TrainingCharacterManager>.Instance.AllActive();
			_trainingButton.Initialize(StatusList);//トレーニング起動ボタンを初期化、情報の登録
			yield return Show(StatusList); //表示アニメーションの再生

		}


		/// <summary>
		/// プールされるときには入場の表示アニメーションを終了させておく UIを非表示にする CharacterTouchはFalseにしておく
		/// </summary>
		public void UIHide()
		{
			SetEnableTouch(false);
			// A running entrance sequence is killed with completion, so its tweens jump to their
			// end state before the buttons are moved away.
			if ( commonSequence != null && commonSequence.IsPlaying()) {
				commonSequence.Kill (true);
			}
			ExecuteUIHide ();
		}

		public void ExecuteUIHide()
		{
			SetEnableTouch(false);
			// z is reset to 0 on both hide and show.
			_cheerButton.transform.localPosition			= new Vector3( _cheerButtonPos.x - HIDE_DISTANCE, _cheerButtonPos.y, 0);
			_trainingButton.transform.localPosition		= new Vector3( _trainingButtonPos.x - HIDE_DISTANCE, _trainingButtonPos.y, 0);
			_completeButton.transform.localPosition		= new Vector3( _completeButtonPos.x - HIDE_DISTANCE, _completeButtonPos.y, 0);
		}

		#endregion


		public void SetEnableTouch(bool enable)
		{
			EnableTouch = enable;
			// The training button uses its collider flag directly, while the other two go through
			// TrainingUIButton.SetEnableClick.
			_trainingButton.enabledCollider	= enable;
			_cheerButton.SetEnableClick		(enable);
			_completeButton.SetEnableClick	(enable);
		}

		private DG.Tweening.Sequence commonSequence;

		/// <summary>
		/// 表示アニメーションを再生し終えると、タッチを有効にする
		/// </summary>
		public IEnumerator Show(TrainingStatusList StatusList)
		{
			// Touch stays off while the buttons slide in, so a press cannot fire mid-animation.
			SetEnableTouch(false);
			_trainingMemberLabel.text = TrainingHelper.TrainingMemberLabel(StatusList);

			//表示アニメーションの座標に戻す
			_cheerButton.transform.localPosition= new Vector3(_cheerButtonPos.x, _cheerButtonPos.y, 0);
			_trainingButton.transform.localPosition = new Vector3(_trainingButtonPos.x, _trainingButtonPos.y, 0);
			_completeButton.transform.localPosition = new Vector3(_completeButtonPos.x, _completeButtonPos.y, 0);

			commonSequence = DOTween.Sequence();
			// Join makes the three fade-slides run at the same time rather than one after another.
			commonSequence.Join(
					CommonTransition.FadeSlideIn(_trainingButton.GetWidget(), SlideDirection.BOTTOM)
					);
			commonSequence.Join(
					CommonTransition.FadeSlideIn(_cheerButton.GetWidget(), SlideDirection.BOTTOM)
					);
			commonSequence.Join(
					CommonTransition.FadeSlideIn(_completeButton.GetWidget(), SlideDirection.BOTTOM)
					);
			commonSequence.Play();

			yield return commonSequence.WaitForCompletion();
			
			SetEnableTouch(true);

			yield break;
		}

		/// <summary>
		/// キャラクターが持ってきたトレーニングデータよって トレーニングのボタンにデータを入れるかどうかのフラグが立つので
		/// トレーニングボタンに対してボタンが押せるか描画で知らせる
		/// </summary>
		public void TrainingButtonEnable( bool enable )
		{
			// Disabled buttons are dimmed to 30% alpha and stop receiving taps; the controller
			// calls these every frame.
			_trainingButton.GetWidget().alpha	= enable == true ? 1 : 0.3f;
			_trainingButton.enabledCollider	= enable;
		}

		/// <summary>
		/// 記録ボタンに対してボタンが押せるか描画で知らせる
		/// </summary>
		public void CompleteButtonEnable (bool enable)
		{
			_completeButton.GetWidget().alpha = enable == true ? 1 : 0.3f;
			_completeButton.SetEnableClick(enable);
		}

		/// <summary>
		/// 応援ボタンに対してボタンが押せるか描画で知らせる
		/// </summary>
		public void CheerButtonEnable( bool enable )
		{
			_cheerButton.GetWidget().alpha = enable == true ? 1 : 0.3f;
			_cheerButton.SetEnableClick( enable );
		}

		private void OnTraining()
		{
			// Forwards the press to whatever Action the controller assigned.
			InvokeExtension.InvocationHelper.InvokeSafe(OnTrainingButtonClickAction);
		}

		public void OnCheer()
		{
			InvokeExtension.InvocationHelper.InvokeSafe(OnCheerButtonClickAction);
		}

        public void OnComplete()
        {
            InvokeExtension.InvocationHelper.InvokeSafe(OnCompleteButtonClickAction);
        }

        /// <summary>
        /// Exposed so the tutorial can place its highlight on these buttons.
        /// </summary>
        public TrainingUIButton GetCheerButton()
        {
            return _cheerButton;
        }

        public TrainingUIButton GetCompleteButton()
        {
            return _completeButton;
        }
    }
}
