/*
 * Base class for the training UI phases. Setup records the previous UI type and asks the subclass
 * whether this phase is active for the given type, then runs either the active or the inactive
 * setup. Change stores the parameter, runs the matching coroutine and then calls the optional
 * action. Helpers spawn voice controllers and short-lived Spine animations; every animation's
 * cleanup goes into one shared delegate, which is flushed on timeout, on inactive setup and on
 * disable. While the object exists it listens for user training updates and applies them to the
 * stored status list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;
using TalsaRa.InvokeExtension;
using DG.Tweening;

namespace Home.Training
{
	public class TrainingActiveUIBase : MonoBehaviourExtend
	{
		[SerializeField]
		protected TrainingTopDisplay _activeTopDispaly;

		[SerializeField]
		protected TrainingVoiceController _trainingVoiceControllerPrefab;

		protected TrainingActiveParameter _parameter;
		private System.Action _onDisableAnimation;
		/// <summary>
		/// NONE here means this phase is being shown for the first time.
		/// </summary>
		protected TrainingDefine.TRAINING_UI_TYPE _from;

		protected bool IsFirstView
		{
			get
			{
				return this._from == TrainingDefine.TRAINING_UI_TYPE.NONE;
			}
		}

		protected void ResetStatus()
		{
		}

		public virtual void Initialize()
        {
		}

		/// <summary>
		/// Setup never assigns _parameter, so overrides that run from here see whatever the last
		/// Change stored, or null.
		/// </summary>
		public void Setup(TrainingActiveParameter paramter, TrainingDefine.TRAINING_UI_TYPE from)
		{
			this._from = from;
			ResetStatus();
			OnSetup(paramter);
			{
				if (IsActiveUIType(paramter.Type))
				{
					SetupOnActiveUI(paramter);
				}
				else
				{
					SetupOnInActiveUI();
				}
			}
		}

		protected virtual void OnSetup(TrainingActiveParameter parameter)
		{
		}

		protected virtual void SetupOnActiveUI(TrainingActiveParameter parameter)
		{
		}

		/// <summary>
		/// By default, going inactive destroys every animation spawned since the last cleanup.
		/// </summary>
		protected virtual void SetupOnInActiveUI()
		{
			OnDisableAnimation();
		}

		public IEnumerator Change(TrainingActiveParameter parameter, System.Action action = null)
		{
			ResetStatus();
			// The parameter is stored before dispatch so both coroutines can read it.
			_parameter = parameter;
			if (IsActiveUIType(parameter.Type))
			{
				yield return StartCoroutine(OnActiveUI());
			}
			else
			{
				yield return StartCoroutine(OnInActiveUI());
			}

			Debug.Log(TrainingHelper.Message("Finish " + this.name));
			action.InvokeSafe();
		}

		public virtual void OnTrainingDisplayDisable()
        {
		}

		protected virtual bool IsActiveUIType(TrainingDefine.TRAINING_UI_TYPE type)
		{
			return false;
		}

		protected virtual IEnumerator OnActiveUI()
		{
			yield break;
		}

		protected virtual IEnumerator OnInActiveUI()
		{
			yield break;
		}

		protected virtual void UIHide()
		{
			_activeTopDispaly.UIHide();
		}

		private void Start()
		{
			// This subscription pairs with the unsubscription in OnDestroy.
			DalnomexDataManager.GetTrainingInfo().UpdateUserHandler += UpdateUIData;
		}

		private void OnDestroy()
		{
			DalnomexDataManager.GetTrainingInfo().UpdateUserHandler -= UpdateUIData;
		}

		private void OnDisable()
		{
			// Disabling the object also clears any pending animations through the inactive setup.
			SetupOnInActiveUI();
		}

		protected virtual bool UpdateUIData(Dalnomex.Api.UserTrainingTrainingResponseData dto)
		{
			if (dto == null) return false;
			// With no parameter or status list yet, the update is skipped but still returns true.
			// Only a null dto returns false.
			if (_parameter == null || _parameter.StatusList == null) return true;
			_parameter.StatusList.Update(dto);

			return true;
		}

		/// <summary>
        /// ボイス再生
        /// コールバックは無くても動いてくれる
        /// </summary>
        /// <param name="characterId"></param>
        /// <param name="type"></param>
        /// <param name="onText"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        protected IEnumerator PlayVoice(string characterId, GameEnum.VoiceSituationType type, bool onText, System.Action callback = null)
		{
			// Each call creates a new voice controller parented under this object; nothing here
			// destroys it.
			var go = Instantiate(_trainingVoiceControllerPrefab);
			go.transform.SetParent(transform);

			bool finished = false;
			yield return StartCoroutine(MonoBehaviourSingleton<TrainingCharacterManager>.Instance.PlayVoice(characterId, go, type, (List<Vector3>)null, onText, () =>
			{
				finished = true;
			}));

			// This polls each frame until the manager's completion callback fires, in case the
			// manager coroutine returns before the voice ends.
			while (!finished)
			{
				yield return null;
			}

			callback.InvokeSafe();
		}

		protected void PlayTrainingAnimation(Spine.Unity.SkeletonAnimation animpref, string animationName, float survivalTime)
        {
			var anim = Instantiate(animpref);
			anim.transform.SetParent(transform);
			// The animation starts at zero scale and grows to 100 over 0.1 seconds.
			anim.transform.localScale = new Vector3(0, 0, 0);
			anim.gameObject.SetActive(true);
			anim.AnimationName = animationName;
			
            DOTween.To(
                () => anim.transform.localScale,
                v => anim.transform.localScale = v,
                new Vector3(100, 100, 100),
                0.1f);

			// Cleanups accumulate in one multicast delegate, so a single flush destroys every
			// animation spawned since the last flush.
			this._onDisableAnimation += () => Destroy(anim.gameObject);

			// When this timer fires it flushes the whole delegate, so it also destroys any other
			// animation spawned in the meantime.
			StartCoroutine(MonoBehaviourSingleton<TrainingCharacterManager>.Instance.ActionCallback(new WaitForSeconds(survivalTime), OnDisableAnimation));
		}
		
		protected void OnDisableAnimation()
        {
			_onDisableAnimation.InvokeSafe();
			// Clearing the delegate stops a later flush from destroying the same objects again.
			this._onDisableAnimation = null;
        }

		/// <summary>
		/// 配置されたキャラからランダムに選ぶ
		/// </summary>
		/// <returns></returns>
		protected string GetRandomCharacterId(TrainingActiveParameter parameter)
        {
			if (parameter.FrameList == null || parameter.FrameList.Count == 0)
            {
				return string.Empty;
            }

			// The upper bound of the int Range is exclusive, so with three frames the index is 0,
			// 1 or 2.
			var index = UnityEngine.Random.Range(0, parameter.FrameList.Count);
			return parameter.FrameList[index].CharacterId;
        }
	}
}
