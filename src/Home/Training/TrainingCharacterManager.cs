/*
 * Manages three training character slots and drives their models, motions, voices and the training
 * camera. The slot objects are built as children when the component wakes, bound to a load handler
 * by Initialize, then filled by SetupCharacter. Most later calls find a slot by character id, slot
 * or model index and act through it. Model rebuilds go through UpdateModel, which builds the
 * outfit, appends motion props and asks CharacterManager to rebuild the model at that index.
 * Camera moves tween GameCameraController's base position and rotation in one shared sequence that
 * AllReset kills, while completion callbacks fire from separate timers of the same length.
 * ClearCharacterList destroys the slots and nulls the list, after which every Get returns null
 * until Initialize rebuilds it.
 */
using TalsaRa;
using Character;
using TalsaRa.InvokeExtension;
using DG.Tweening;
using Home.Character;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Home.Training
{
	public class TrainingCharacterManager : MonoBehaviourSingleton<TrainingCharacterManager>
	{
		/// <summary>
		/// カメラ位置の定義
		/// </summary>
		public enum TrainingCameraPosType
		{
			/// <summary> はじめのやり方 </summary>
			Top,
			/// <summary> はじめるを押した後の位置 </summary>
			Start,
			/// <summary> 終了後の位置 </summary>
			Complete,
			/// <summary> 応援中の位置 </summary>
			Cheer,
			/// <summary> データを見て選択中の位置 </summary>
			Focus
		}
		/// <summary>
		/// Fixed number of slot objects created by InitializeList, so slot indices run from 0 to 2.
		/// </summary>
		private const int _slotCount = 3;
		/// <summary>
		/// Holds the slot components in creation order. It is null after ClearCharacterList, and
		/// the Get lookups check for that.
		/// </summary>
		private List<TrainingCharacter> _characterList;

		/// <summary>
		/// Camera rotation used for Top and Focus, the two types isZoomUpType rejects.
		/// </summary>
		private static Vector3 _charaUpRotationAngle = new Vector3(16,179,0);
		/// <summary>
		/// Camera rotation used for Start, Complete and Cheer.
		/// </summary>
		private static Vector3 _charaActionRotationAngle = new Vector3(0, 180, 0);
		/// <summary>
		/// Per-type camera offsets. X and z are added to the character's position, while y is used
		/// as an absolute height, as shown in CharacterUpCameraPosition.
		/// </summary>
		private static Dictionary<TrainingCameraPosType, Vector3> _cameraOffset = new Dictionary<TrainingCameraPosType, Vector3>()
			{
				{ TrainingCameraPosType.Top, new Vector3(0.32f, 0, 5f) },
				{ TrainingCameraPosType.Start, new Vector3(0, 0.92f, 3.7f) },
				{ TrainingCameraPosType.Complete, new Vector3(0, 0.92f, 3.7f) },
				{ TrainingCameraPosType.Cheer, new Vector3(0, 0.92f, 3.7f) },
				{ TrainingCameraPosType.Focus, new Vector3(0, 2.0f, 3.7f) }
			};

		/// <summary>
		/// Most recent camera sequence. AllReset kills only this one, so each new move overwrites
		/// the reference.
		/// </summary>
		private DG.Tweening.Sequence _cameraTween;
		/// <summary>
		/// Hook set from outside. OnTrainingDisable clears the slots only when it reports true.
		/// </summary>
		public System.Func<bool> IsDisableTraining;

		protected override void OnAwake()
		{
			base.OnAwake();
			// Builds the slots at wake time so lookups work before Initialize is called.
			InitializeList();
		}

		protected void InitializeList()
		{
			_characterList = new List<TrainingCharacter>();
			_characterList.Clear();
			for (int i = 0; i < _slotCount; i++)
			{
				// Names run TrainingCharacterSlot0 to TrainingCharacterSlot2, matching the loop
				// index.
				var go = new GameObject("TrainingCharacterSlot" + i);

				var chara = go.AddComponent<TrainingCharacter>();

				// Parenting under the manager ties the slot objects' lifetime to this object's
				// hierarchy.
				chara.transform.SetParent(this.gameObject.transform);
				_characterList.Add(chara);
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Destroys the slot objects as the manager goes away, and leaves the list null.
			ClearCharacterList();
		}

		public void OnTrainingDisable()
		{
			if (IsDisableTraining.InvokeSafe())
			{
				// The light is reset before the slots are torn down. Both steps are skipped when
				// the hook reports false.
				GameLightController.Instance.ResetLight();
				ClearCharacterList();	
			}
		}

		private void ClearCharacterList()
		{
			if (_characterList != null)
			{
				// Hides every model and resets every slot before their GameObjects are destroyed.
				SetCharacterActivelAll(false);
				for (int i = 0; i < _characterList.Count; i++)
				{
					UnityEngine.Object.Destroy(_characterList[i].gameObject);
				}
				_characterList.Clear();
			}
			_characterList = null;
		}

		public void Initialize(TrainigCharacterLoadHandler handler)
		{
			// Rebuilds the three slots if an earlier clear nulled or emptied the list, so
			// Initialize can be called again after OnTrainingDisable.
			if (_characterList == null || _characterList.Count == 0)
			{
				InitializeList();
			}
			// Each slot receives the shared handler and its own list index.
			for (int i = 0; i < _characterList.Count ; i++)
				_characterList[i].Initialize(handler,i);

		}

		public IEnumerator SetupCharacter(Slot slot, string characterId)
		{
			// Returns without setting anything up when no slot matches.
			var chara = Get(slot);
			if (chara == null)
				yield break;
			yield return StartCoroutine(chara.Setup(characterId));
			// 仙任ＣＨ面接中なら、対応するモーション再生
			if (chara.IsTraining())
			{
				// The model-update callback sets this flag, and the loop below polls it once per
				// frame. The coroutine therefore finishes only after CharacterManager reports the
				// model rebuild, whatever its success.
				bool loaded = false;
				UpdateModel(chara.ModelIndex, chara.CharacterId,
				            (id) => loaded = true,
				            GetProps(chara.MotionName)
				);
				while (!loaded)
				{
					yield return null;
				}
			}
		}

		private void UpdateModel(int modelIndex, string characterId, System.Action<int> callback = null, string[] props = null)
		{
			// Builds the base model set for the character and then layers the user's dresses onto
			// it before the merge.
			CharacterModelSet charaModel = new CharacterModelSet();
			charaModel.CreateModelSetBase(characterId);
			charaModel.AttachUserDresses();
			UpdateModelAndPropsMerge(modelIndex, charaModel,  callback, props);
		}

		private void UpdateModelAndPropsMerge(int modelIndex, CharacterModelSet charaModel, System.Action<int> callback = null, string[] props = null)
		{
			// Accessories go first and motion props after. For example, accessories {a} with the
			// kendo motion give {a, TRAINING_KENDO}. An empty list is passed when neither source
			// has entries.
			List<string> propNames = new List<string>();
			if (charaModel.Accessaries != null && charaModel.Accessaries.Length > 0)
			{
				propNames.AddRange(charaModel.Accessaries);
			}
			if (props != null && props.Length > 0)
			{
				propNames.AddRange(props);
			}
			// The success flag is not examined. The callback always receives modelIndex, which is
			// what lets the polling loops elsewhere end.
			CharacterManager.Instance.UpdateHumanModel(modelIndex,
			                                           charaModel.Body,
			                                           charaModel.Face,
			                                           charaModel.Hair,
			                                           propNames.ToArray(),
                                                        (bool isSuccess) => { callback.InvokeSafe(modelIndex); });
		}

		public void Complete(string characterId)
		{
			var chara = Get(characterId);
			if (chara == null)
				return;
			chara.Complete();
		}

		public IEnumerator MotionLoad(string characterId , TrainingStatus status , System.Action Onfinished = null)
		{
			// Each early exit still calls Onfinished, so a caller chaining on it continues even
			// when nothing loads.
			var chara = Get(characterId);
			if (chara == null)
			{
				if (Onfinished != null)
					Onfinished.InvokeSafe();
				yield break;
			}

			var motions = DalnomexDataManager.GetMaster().GetTrainingMotions(status.CharacterId,status.TrainingId);
			if (motions == null)
			{
				if (Onfinished != null)
					Onfinished.InvokeSafe();
				yield break;
			}
			// モーションはランダム再生
			TalsaRa.Utility.Shuffle(motions);
			// モデルはＬＰ
			string motionName = DalnomexResourceDefine.Motion.GetTrainingLP(motions[0].trainingMotionId);
			yield return StartCoroutine(MotionLoad(chara, motionName, Onfinished));
		}
		/// <summary>
		/// Same as the overload above but with a motion name already chosen by the caller.
		/// </summary>
		public IEnumerator MotionLoad(string characterId, string motionName, System.Action Onfinished = null)
		{
			var chara = Get(characterId);
			if (chara == null)
			{
				if (Onfinished != null)
					Onfinished.InvokeSafe();
				yield break;
			}

			yield return StartCoroutine(MotionLoad(chara, motionName, Onfinished));
		}

		/// <summary>
		/// カメラ状のキャラ表示用
		/// すべて非表示にしてから対象だけ表示にする
		/// </summary>
		public void SetCharacterActivelAll(bool active)
		{
			// Resets the slots and kills the camera tween before switching all models together.
			AllReset();

			/// カメラ状のキャラ表示用に使っている
			CharacterManager.Instance.SetCharacterActiveAll(active);
		}

		/// <summary>
		/// 全員表示させたい
		/// </summary>
		public void AllActive()
		{
			// Only slots with a non-empty CharacterId contribute. For example, ids in slots 0 and
			// 2 give the model indices of those two slots, and the empty slot stays hidden.
			var modelIndexs = new List<int>();

			if (_characterList == null)
				return;
			AllReset();
			for (int i = 0; i < _characterList.Count; i++)
			{
				var chara = _characterList[i];
				if (string.IsNullOrEmpty(chara.CharacterId))
					continue;
				modelIndexs.Add(chara.ModelIndex);
			}
			CharacterManager.Instance.SetCharacterActiveList(modelIndexs.ToArray());
		}

		/// <summary>
		/// 指定キャラ表示用
		/// </summary>
		public void Active(string characterId , System.Action<CharacterModelController> callback = null)
		{
			var chara = Get(characterId);
			if (chara == null)
				return;
			// Passes a single-element list so that only this character's model is shown.
			CharacterManager.Instance.SetCharacterActiveList(new int[] {chara.ModelIndex});

			if (callback != null)
			{
				// The callback receives the controller for the same model index that was just
				// shown.
				var character = CharacterManager.Instance.GetCharacterModel(chara.ModelIndex);
				callback(character);
			}
		}

		public void AllReset()
		{
			// Force-resets every slot. The camera sequence is then killed only if it is still
			// active, so a finished or already-killed tween is left alone.
			for (int i = 0; i < _characterList.Count; i++)
			{
				var chara = _characterList[i];
				chara.ForceReset();
			}
			if (_cameraTween != null && _cameraTween.IsActive())
				_cameraTween.Kill();
		}

		public void Play(string characterId, System.Action finished, float duration = 0.3f)
		{
			var chara = Get(characterId);
			// Does nothing unless the character is in training.
			if (chara == null || !chara.IsTraining())
				return;
			// 進行度が「はじめる」押して始まってから更新
			UpdateModel(chara.ModelIndex, chara.CharacterId, (i) =>
			{ StartCoroutine(StartMotionPlay(0, chara, finished, duration)); }, GetProps(chara.MotionName));
		}

		/// <summary>
		/// The caller passes a delay of 0, so playback waits for no extra time after the model
		/// update.
		/// </summary>
		private IEnumerator StartMotionPlay(float delay, TrainingCharacter chara, System.Action finished, float duration)
		{
			//「はじめる」押された時にずらす
			yield return new WaitForSeconds(delay);
			chara.Play(finished, duration);
		}

		/// <summary>
		/// Unlike Play, this neither rebuilds models nor checks IsTraining. It plays every filled
		/// slot with a fixed 0.3 duration and no finish callback.
		/// </summary>
		public void AllPlay()
		{
			for (int i = 0; i < _characterList.Count; i++)
			{
				var chara = _characterList[i];
				if (string.IsNullOrEmpty(chara.CharacterId))
					continue;
				_characterList[i].Play(null, 0.3f);
			}
		}

		/// <summary>
		/// 待ってコールバックを実行する
		/// </summary>
		public IEnumerator ActionCallback(YieldInstruction yins , Action callback)
		{
			// Accepts any YieldInstruction, such as WaitForSeconds, and invokes the callback once
			// it completes.
			yield return yins;
			callback.InvokeSafe();
		}
		/// <summary>
		/// 回転
		/// </summary>
		public void CharacterRotation(string characterId, float dulation , System.Action Onfinished , Vector3 rotation)
		{
			UnityEngine.Debug.Log(TrainingHelper.Message("キャラ回転 " + rotation + " " + dulation));
			var chara = Get(characterId);
			if (chara == null)
			{
				UnityEngine.Debug.LogError(characterId + "のモデルを取得できませんでした");	
				return;
			}
			// Rotation and callback run as two separate coroutines. Onfinished is timed by
			// dulation alone, not by the end of the rotation.
			StartCoroutine(chara.MoveRotation(rotation,dulation));
			StartCoroutine(ActionCallback(new WaitForSeconds(dulation),Onfinished));
		}
		/// <summary>
		/// 即時で回転
		/// </summary>
		public void CharacterRotation(string characterId ,Vector3 rotation)
		{
			var chara = Get(characterId);
			if (chara == null)
			{
				UnityEngine.Debug.LogError(characterId + "のモデルを取得できませんでした");
				return;
			}
			// Called directly rather than through StartCoroutine, so it applies the rotation at
			// once.
			chara.MoveRotation(rotation);
		}

		public void SetCharacterLookCamera(string characterId)
		{
			var chara = Get(characterId);
			if (chara == null)
				return;
			
			// カメラをみる
			var target = GameCameraController.Instance.GetActiveCameraTransform();
			// Points the model at whichever camera is active at the time of the call, with a value
			// of 1f.
			CharacterManager.Instance.SetCharacterLookTarget(chara.ModelIndex, target, 1f);
		}

		public void ResetCharacterLookCamera(string characterId)
		{
			var chara = Get(characterId);
			if (chara == null)
				return;
			CharacterModelController characterModel = CharacterManager.Instance.GetCharacterModel(chara.ModelIndex);
			characterModel.ResetLookTarget();
		}

		/// <summary>
		/// 上へ移動
		/// </summary>
		public void CharacterUpCameraPosition(Slot slot, float dulation, System.Action Onfinished ,TrainingCameraPosType type)
		{
			var chara = Get(slot);
			if (chara == null)
				return;
			// Turns the slot into its character id and reuses the id-based overload, so both paths
			// share the same tween logic.
			CharacterUpCameraPosition(chara.CharacterId, dulation, Onfinished, type); 
		}
		/// <summary>
		/// 上へ移動
		/// </summary>
		public void CharacterUpCameraPosition(string characterId, float dulation, System.Action Onfinished, TrainingCameraPosType type)
		{
			var chara = Get(characterId);
			if (chara == null)
			{
				Debug.LogError(characterId + "がいません");
				return;
			}
			Debug.Log(TrainingHelper.Message("CharacterUpCameraPosition"));

			// Start, Complete and Cheer use the (0,180,0) rotation; Top and Focus use (16,179,0).
			Vector3 rotate = !isZoomUpType(type) ? _charaUpRotationAngle : _charaActionRotationAngle;
			// 移動
			var pos = chara.GetPotision();
			var offset = _cameraOffset[type];
			// For a character at (1, 0.5, -2) with Focus, the offset (0, 2.0, 3.7) gives a camera
			// position of (1, 2.0, 1.7). The character's own height is ignored.
			var position = new Vector3(pos.x + offset.x, offset.y, pos.z + offset.z);
			// Position and rotation tweens are joined, so they run in parallel over the same
			// duration.
			_cameraTween = DG.Tweening.DOTween.Sequence().Append(DOTween.To(() => GameCameraController.Instance.basePosition,
			                                               arg => GameCameraController.Instance.basePosition = arg,
			                                               position,
			                                               dulation)
			).Join(DOTween.To(() => GameCameraController.Instance.baseRotationEulerAngles,
			                 arg => GameCameraController.Instance.baseRotationEulerAngles = arg,
			                 rotate,
			                 dulation));
			_cameraTween.Play();
			// Every slot runs the focus effect, not just the targeted one.
			foreach (var e in _characterList)
			{
				if (e == null)
					continue;
				StartCoroutine(e.OnFocusEffect(dulation));
			}
			// Onfinished fires after dulation seconds, independently of the sequence.
			StartCoroutine(ActionCallback(new WaitForSeconds(dulation), Onfinished));
		}

		private bool isZoomUpType(TrainingCameraPosType type)
		{
			// Top and Focus fall through to false.
			switch (type)
			{
				case TrainingCharacterManager.TrainingCameraPosType.Start:
				case TrainingCharacterManager.TrainingCameraPosType.Complete:
				case TrainingCharacterManager.TrainingCameraPosType.Cheer:
					return true;
				
			}
			return false;
		}

		/// <summary>
		/// ホームへ行くカメラポジションへ下へ移動
		/// </summary>
		public IEnumerator DefaultCameraPosition(float dulation, System.Action Onfinished = null)
		{
			Debug.Log(TrainingHelper.Message("DefaultCameraPosition"));
			// Euler angles are tweened as plain numbers, so the +360 on y sets which way and how
			// far the camera turns. For example, going from y=180 to a target of y=0+360 turns
			// through 180 to 360 instead of back toward 0.
			_cameraTween = DG.Tweening.DOTween.Sequence().Append(DOTween.To(() => GameCameraController.Instance.basePosition,
			                                                               arg => GameCameraController.Instance.basePosition = arg,
			                                                               TrainingHelper.TopCameraposition,
			                                                               dulation)
			                                                     ).Join(DOTween.To(() => GameCameraController.Instance.baseRotationEulerAngles,
			                                                                       arg => GameCameraController.Instance.baseRotationEulerAngles = arg,
			                                                                       new Vector3(TrainingHelper.TopCamerarotateAngles.x,
			                                                                                   TrainingHelper.TopCamerarotateAngles.y + 360f,
			                                                                                   TrainingHelper.TopCamerarotateAngles.z),
			                                                                       dulation));
			_cameraTween.Play();

			foreach (var e in _characterList)
			{
				if (e == null)
					continue;
				// Every slot runs the blur effect over the same duration as the camera move.
				StartCoroutine(e.OnBlurEffect(dulation));
			}

			yield return new WaitForSeconds(dulation);
			Onfinished.InvokeSafe();
		}

		/// <summary>
		/// ホームへ行くカメラポジションへ下へ移動 即時
		/// </summary>
		public void DefaultCameraPosition()
		{
			// Writes the end values of the tweened version immediately, including the same +360 on
			// y, so both leave identical angles.
			GameCameraController.Instance.basePosition = TrainingHelper.TopCameraposition;
			GameCameraController.Instance.baseRotationEulerAngles = new Vector3(TrainingHelper.TopCamerarotateAngles.x,
			                                                                TrainingHelper.TopCamerarotateAngles.y + 360f,
			                                                                TrainingHelper.TopCamerarotateAngles.z);
		}
		/// <summary>
		/// ホームへ行くカメラポジションへ下へ移動
		/// </summary>
		public IEnumerator GoingCameraPosition(float dulation, System.Action Onfinished = null)
		{
			Debug.Log(TrainingHelper.Message("GoingCameraPosition"));
			// Same sequence as DefaultCameraPosition but aimed at the menu position and rotation,
			// and without the blur effects.
			_cameraTween = DG.Tweening.DOTween.Sequence().Append(DOTween.To(() => GameCameraController.Instance.basePosition,
			                                                               arg => GameCameraController.Instance.basePosition = arg,
			                                                               TrainingHelper.MenuCameraposition,
			                                                               dulation)
			).Join(DOTween.To(() => GameCameraController.Instance.baseRotationEulerAngles,
			                  arg => GameCameraController.Instance.baseRotationEulerAngles = arg,
			                  new Vector3(TrainingHelper.MenuCamerarotateAngles.x,
			                              TrainingHelper.MenuCamerarotateAngles.y + 360f,
			                              TrainingHelper.MenuCamerarotateAngles.z),
			                  dulation));
			_cameraTween.Play();
			yield return new WaitForSeconds(dulation);
			Onfinished.InvokeSafe();
		}

		/// <summary>
		/// ホームへ行くカメラポジションへ下へ移動　即時
		/// </summary>
		public void GoingCameraPosition()
		{
			// Instant counterpart of the tween above, with the same +360 on y.
			GameCameraController.Instance.basePosition = TrainingHelper.MenuCameraposition;
			GameCameraController.Instance.baseRotationEulerAngles = new Vector3(TrainingHelper.MenuCamerarotateAngles.x,
										TrainingHelper.MenuCamerarotateAngles.y + 360f,
										TrainingHelper.MenuCamerarotateAngles.z);
		}

		public void PlayInstantMotion(string characterId, string motionName, System.Action Onfinished, float duration )
		{
			var chara = Get(characterId);
			if (chara == null) return;
			// The prop list comes from the motion name passed in, not from the character's current
			// motion.
			UpdateModel(chara.ModelIndex, chara.CharacterId, (i) =>
			            { StartCoroutine(chara.PlayInstantMotion(motionName, Onfinished, duration)); }, GetProps(motionName));
		}

		public IEnumerator PlayVoice(string characterId, TrainingVoiceController voice, GameEnum.VoiceSituationType type, List<Vector3> posList , bool onText , System.Action callback = null)
		{
			var chara = Get(characterId);
			if (chara == null)
				yield break;
			// Resolves the model index and defers to the index-based overload.
			yield return StartCoroutine(PlayVoice(chara.ModelIndex, voice, type, posList ,onText, callback));
		}

        public void PlayVoiceOnAsync(int modelIndex, TrainingVoiceController voice, GameEnum.VoiceSituationType type, List<Vector3> posList, bool onText)
        {
            // Starts the voice coroutine without waiting on it and without a callback.
            StartCoroutine(PlayVoice(modelIndex, voice, type, posList, onText, null));
        }

        public IEnumerator PlayVoice(int modelIndex, TrainingVoiceController voice, GameEnum.VoiceSituationType type, List<Vector3> posList, bool onText , System.Action callback = null)
		{
			var chara = Get(modelIndex);
			if (chara == null)
            {
                // When no slot owns this model index, the voice component is destroyed and
                // callback is never invoked.
                UnityEngine.Object.Destroy(voice);
				yield break;
			}
			// Started without yielding, so callers that yield on PlayVoice resume at once rather
			// than when the voice ends. The end is reported only through callback.
			StartCoroutine(chara.PlayVoice(voice, type, posList , callback,onText));
		}

		// キャラのモデルを更新してから、モーションをセットする
		protected IEnumerator MotionLoad(TrainingCharacter chara, string motionName, System.Action Onfinished = null)
		{
			// The update callback sets this flag, and the loop polls it each frame so the motion
			// loads only onto the rebuilt model.
			bool finished = false;
			UpdateModel(chara.ModelIndex, chara.CharacterId, (id) =>
			            { finished = true; }, GetProps(motionName));
			while (!finished)
			{
				yield return null;
			}

			yield return StartCoroutine(chara.MotionLoad(motionName));
			if (Onfinished != null)
				Onfinished.InvokeSafe();
		}

		/// <summary>
		/// Returns at most one prop, chosen by matching the motion name against the kendo, jump
		/// rope and hula hoop motions. Any other name gives an empty array.
		/// </summary>
		private string[] GetProps(string motionName)
		{
			var list = new List<string>();
			if (motionName == DalnomexResourceDefine.Motion.GetTrainingKendo())
				list.Add(DalnomexResourceDefine.PropModel.TRAINING_KENDO);
			else if (motionName == DalnomexResourceDefine.Motion.GetTrainingJumproop())
				list.Add(DalnomexResourceDefine.PropModel.TRAINING_SKIPPING);
			else if (motionName == DalnomexResourceDefine.Motion.GetTrainingHulahoop())
				list.Add(DalnomexResourceDefine.PropModel.TRAINING_HOOP);
			return list.ToArray();
		}

		public TrainingCharacter Get(string characterId)
		{
			if (_characterList == null)
				return null;
			// Returns the first slot whose CharacterId equals the argument, or null when none
			// does.
			return _characterList.Find((e) => e.CharacterId == characterId);
		}

		protected TrainingCharacter Get(Slot slot)
		{
			if (_characterList == null)
				return null;
			// Compares the Slot enum as an integer against each slot's Slot value.
			return _characterList.Find((e) => e.Slot == (int)slot);
		}

		public TrainingCharacter Get(int modelIndex)
		{
			if (_characterList == null)
				return null;
			// Matches on the model index used by CharacterManager, so voice calls can map a model
			// back to its slot.
			return _characterList.Find((e) => e.ModelIndex == modelIndex);
		}

		public void OnEnd(string characterId)
		{
			var chara = Get(characterId);
			// Forwards the end to the matching slot and ignores unknown ids.
			if (chara != null)
				chara.OnEnd();
		}
    }
}
