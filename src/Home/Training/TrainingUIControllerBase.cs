/*
 * Base for the training screen controllers that the display switches between. Setup prepares the
 * controller for a parameter, and Change stores that parameter, runs OnActiveUI when
 * IsActiveUIType accepts its type or OnInActiveUI otherwise, then invokes the optional action.
 * Subclasses override these hooks; the base versions do nothing except the inactive preparation,
 * which destroys spawned training animations. The controller also keeps the stored status list in
 * step with training updates and offers voice, animation, random-character and tutorial helpers.
 */
using TalsaRa;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using InvokeExtension = TalsaRa.InvokeExtension;
namespace Home.Training
{
    /// <summary>
    /// Controller. メイン画面のUIを作っていたり、トレーニングキャラのViewを開くScriptのControllerです。
    /// </summary>
    public class TrainingUIControllerBase : MonoBehaviourExtend
    {
        [SerializeField]
        protected TrainingTopDisplay _trainingTopDispaly;
        [SerializeField]
        protected TrainingVoiceController _trainingVoiceControllerPrefab;
        /// <summary>
        /// TrainingTopDisplay から引数をもらった変数
        /// </summary>
        protected TrainingActiveParameter _parameter;
        /// <summary>
        /// Collects Destroy calls for animations spawned by PlayTrainingAnimation until
        /// OnDisableAnimation runs them.
        /// </summary>
        private Action _onDisableAnimation;

        /// <summary>
        /// 初期化ステータスに戻す
        /// </summary>
        protected void ResetStatus()
        {
        }

        /// <summary>
        /// このクラスは派生クラスからこの関数で初期化して起動します。
        /// </summary>
        public virtual void Initialize()
        {

        }

        /// <summary>
        /// UIの描画の準備をする
        /// </summary>
        /// <param name="paramter">Paramter.</param>
        /// <param name="from"></param>
        public void Setup (TrainingActiveParameter paramter, TrainingDefine.TRAINING_UI_TYPE from)
        {
            ResetStatus ();

            // OnSetup runs for every parameter, before the active or inactive preparation chosen
            // by its type.
            OnSetup (paramter);

            if (IsActiveUIType (paramter.Type)) {
                SetupOnActiveUI (paramter);
            }
            else{
                SetupOnInActiveUI ();
            }
        }

        protected virtual void OnSetup(TrainingActiveParameter parameter)
        {
            
        }

        /// <summary>
        /// 描画準備
        /// </summary>
        protected virtual void SetupOnActiveUI( TrainingActiveParameter parameter )
        {

        }
        /// <summary>
        /// UIの描画準備をする -Animation処理はない
        /// </summary>
        protected virtual void SetupOnInActiveUI()
        {
            //AnimationのDisableアニメーションを上書きしているものが3番目になるのでCharacterに手紙コマンドをしたときAnimationで上書きされず普通のAnimationが再生されるので
            //治療処置
            OnDisableAnimation();
        }

        /// <summary>
        /// 描画処理とUIの描画準備が終わり次第FinishDrawingをする
        /// </summary>
        public IEnumerator Change (TrainingActiveParameter parameter, Action action =  null )
        {
            ResetStatus();
            // Stored before either branch runs, since the subclass coroutines and state properties
            // read it.
            _parameter = parameter;

            //タップ用で常駐しているので、毎回ActiveにするためのメソッドがじつはActiveではなく、PrepareしてActiveしてAnimationするイメージ
            if ( IsActiveUIType( parameter.Type))
            {
                // Waits for the whole branch, so action runs only after the camera moves and
                // animations inside it finish.
                yield return StartCoroutine( OnActiveUI() );
				
            }
            else
            {
                yield return StartCoroutine( OnInActiveUI() );
            }
            
            Debug.Log (TrainingHelper.Message ("Finish " + this.name));
            InvokeExtension.InvocationHelper.InvokeSafe (action);
        }


		/// <summary>
		/// 親が操作を完了したことを通知する処理
		/// </summary>
		public virtual void OnTrainingDisplayDisable()
		{
			
		}

		/// <summary>
		/// UIのタイプがUITypeだったらUIの描画準備をするかどうか（強制的にUIを描画する為だから）
		/// </summary>
		protected virtual bool IsActiveUIType (TrainingDefine.TRAINING_UI_TYPE type)
        {
            // By default no type is active, so a plain base controller always takes the inactive
            // path.
            return false;
        }


        protected virtual IEnumerator  OnActiveUI ()
        { yield break; }

        protected virtual IEnumerator OnInActiveUI ()
        { yield break; }

		public void ModelTouch( TrainingCharacter character )
		{
			// Taps are forwarded only while the last parameter given to Change targets this
			// controller; _parameter must already be set.
			if ( IsActiveUIType ( _parameter.Type ) )
			{
				OnModelTouche( character );
			}
		}

		protected virtual void OnModelTouche( TrainingCharacter character )
		{
		}

        /// <summary>
        /// UIを非表示にする
        /// </summary>
        protected virtual void UIHide()
        {
            _trainingTopDispaly.UIHide ();
        }

        void Start()
        {
            // Subscribed in Start and removed in OnDestroy so training updates stop reaching a
            // destroyed controller.
            DalnomexDataManager.GetTrainingInfo().UpdateUserHandler += UpdateUIData;
        }

        void OnDestroy()
        {
             DalnomexDataManager.GetTrainingInfo().UpdateUserHandler -= UpdateUIData;
        }

        /// <summary>
        /// ゲームオブジェクトをDeactivateしているときに呼ばれる
        /// </summary>
        void OnDisable()
        {
            // Deactivating the object runs the inactive preparation, which destroys spawned
            // animations.
            SetupOnInActiveUI();
        }

        protected virtual bool UpdateUIData(Dalnomex.Api.UserTrainingTrainingResponseData dto)
        {
            // Returns false only for a null response; with no parameter or status list it returns
            // true without updating.
            if (dto == null) {
                return false;
            }
            if (_parameter == null) {
                return true;
            }
			if ( _parameter.StatusList == null) {
				return true;
			}
            // Updates the shared status list in place, so every parameter holding it sees the
            // change.
            _parameter.StatusList.Update( dto );
            return true;
        }


        protected IEnumerator PlayVoice( string characterId, GameEnum.VoiceSituationType type, bool onText, Action callback = null )
        {
            TrainingVoiceController tvc = Instantiate<TrainingVoiceController>(_trainingVoiceControllerPrefab);
            tvc.transform.SetParent(this.transform, true);

            bool finished = false;
            // Unlike the view's version, this yields on the manager coroutine, then still checks
            // finished in case the completion callback has not fired yet.
            yield return StartCoroutine(MonoBehaviourSingleton<TrainingCharacterManager>.Instance.PlayVoice( characterId, tvc, type, null, onText, () => {
                finished = true; }));
            while (finished == false)
            {
                yield return null;
            }
            InvokeExtension.InvocationHelper.InvokeSafe (callback);
        }

        protected void PlayVoiceOnAsync( TrainingCharacter chara, GameEnum.VoiceSituationType type, bool onText, Action callback = null )
        {
            TrainingVoiceController tvc = Instantiate<TrainingVoiceController>(_trainingVoiceControllerPrefab);
            tvc.transform.SetParent(this.transform, true);

            // Starts the character's voice without waiting; callback is handed straight to the
            // character.
            StartCoroutine(chara.PlayVoice( tvc, type, null, callback, onText));
        }

        protected void PlayTrainingAnimation( Spine.Unity.SkeletonAnimation animpref, string animationName, float survivalTime )
        {
            Spine.Unity.SkeletonAnimation anim = Instantiate<Spine.Unity.SkeletonAnimation>(animpref);
            anim.transform.SetParent(this.transform);
            anim.transform.localScale = new Vector3(0, 0, 0);
            anim.gameObject.SetActive(true);
            anim.AnimationName = animationName;

            DOTween.To(()=> anim.transform.localScale, v=> anim.transform.localScale = v, new Vector3(100, 100, 100), 0.1f);

            _onDisableAnimation+= () =>
            {
                Destroy(anim.gameObject);
            };
            // After survivalTime seconds every animation queued so far is destroyed.
            StartCoroutine(MonoBehaviourSingleton<TrainingCharacterManager>.Instance.ActionCallback(new WaitForSeconds(survivalTime), OnDisableAnimation) );
        }

        protected void OnDisableAnimation() 
        {
            InvokeExtension.InvocationHelper.InvokeSafe (_onDisableAnimation);
            _onDisableAnimation = null;
        }


        protected string GetRandomCharacterId( TrainingActiveParameter parameter )
        {
            if ( parameter.FrameList == null || parameter.FrameList.Count == 0 )
            {
                // A null or empty frame list yields an empty id.
                return string.Empty;
            }
            // Random.Range with int bounds excludes the maximum, so a Count of 3 picks index 0, 1
            // or 2.
            int view = UnityEngine.Random.Range(0, parameter.FrameList.Count);
            return parameter.FrameList[view].CharacterId;
        }

        protected void StopFinishEffect( TrainingActiveParameter parameter )
        {
            foreach ( var c in parameter.FrameList )
            {
                // Characters the manager cannot find are skipped.
                TrainingCharacter chara = MonoBehaviourSingleton<TrainingCharacterManager>.Instance.Get (c.CharacterId);
                if (chara!= null) { 
                    chara.StopFinishEffect();
                }
            }
        }

        public void HideTutorial()
        {
            _trainingTopDispaly.GetTutorialController().HideController();
        }

    }
}
