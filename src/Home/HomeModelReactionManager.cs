/*
 * Plays touch reactions for one home-screen character model. Initialize builds the model
 * parameters from master data and waits until the idle motion and every reaction motion are
 * cached. CharacterTouchAction then picks a reaction type from the touched body part and that
 * part's touch count. A reaction motion is chosen at random from master data, sometimes after
 * loading a voice clip in a coroutine, and played through _PlayMotion, whose callback returns the
 * model to idle. The shared currentMotionIndex lets only the most recently started motion run its
 * completion callback. Touches that arrive before Initialize has set the model parameters are
 * ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using TalsaRa.InvokeExtension;
using Network;
using Home.Mypage;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Home
{
	public class HomeModelReactionManager : MonoBehaviourExtend
	{
		/// <summary>
		/// Motion cache held as a component on this object: filled by _CreateMotionCache, read by
		/// _PlayMotion and destroyed by Reset.
		/// </summary>
		CharacterMotionList _motionList = null;

		/// <summary>
		/// Kind of reaction currently playing; it goes back to NONE when the reaction's completion
		/// callback runs.
		/// </summary>
		private enum MotionType
		{
			NONE,
			HEAD,
			CHEST,
			OTHER
		}

		/// <summary>
		/// Counts reactions actually played per part; once a count reaches
		/// MYPAGE_REACTION_HATE_TOUCH_COUNT the MANY_TOUCH variant is used instead. Only Initialize
		/// clears them.
		/// </summary>
		private int _headTouchCount = 0;
		private int _chestTouchCount = 0;

		private CharacterModelParam _charaModelParam;
		private bool _isNotTouchUI;
		/// <summary>
		/// Set when a reaction starts and cleared in its completion callback; while it is HEAD or
		/// CHEST, touches on other parts are ignored.
		/// </summary>
		private MotionType _currentMotionType = MotionType.NONE;

		/// <summary>
		/// May hold several delegates; every one must return true for a touch to react, and null
		/// means no restriction.
		/// </summary>
		public System.Func<bool> ReactionCondition;

		public void OnDestroy()
		{
			Reset();
		}

		public IEnumerator Initialize(string characterId, int modelIndex)
		{
			// The idle motion for the CAMERA_FRONT place decides which reaction motion ids are
			// looked up and cached below.
			var motionInfo = DalnomexDataManager.GetMaster().GetMypageIdleMotion(characterId, GameEnum.MypagePlaceType.CAMERA_FRONT);

			var character = new CharacterParam(characterId);

			_charaModelParam = new CharacterModelParam(character);
			_charaModelParam.modelIndex = modelIndex;

			var idleMotionId = motionInfo.mypageIdleMotionId;

			_charaModelParam.idleMotionId = idleMotionId;
			_charaModelParam.reactionMotionIds = DalnomexDataManager.GetMaster().GetMypageReactionMotionIds(idleMotionId);

			_headTouchCount = 0;
			_chestTouchCount = 0;

			_motionList = WeakAddComponent<CharacterMotionList>(this);

			var finishedModelLoad = false;
			StartCoroutine(_CreateMotionCache(() =>
			{
				finishedModelLoad = true;
			}));
			// The coroutine's callback sets the flag, so the caller of Initialize resumes only
			// after all motions have finished loading.
			yield return new WaitUntil(() => finishedModelLoad);
		}

		public void CharacterTouchAction(CharacterTouchData ctd)
		{
			if (CheckCondition() == false)
			{
				return;
			}

			if (_charaModelParam == null)
			{
				Debug.Log("キャラクター情報がない");
				return;
			}

			if (ctd.modelIndex != _charaModelParam.modelIndex)
			{
				Debug.Log("モデルが違う" + ctd.modelIndex + " " + _charaModelParam.modelIndex);
				return;
			}
			var isReactionPlay = false;
			// With a threshold of 3, the first three head reactions that play use HEAD_TOUCH and
			// the fourth onward use HEAD_MANY_TOUCH.
			switch (ctd.detail)
			{
				case CharacterModelDefine.BodyType.HEAD:
				{
					//頭だった場合

					if (_headTouchCount >= GameDefine.MYPAGE_REACTION_HATE_TOUCH_COUNT)
					{
						//閾値超えたら
						isReactionPlay = PlayCharacterReaction(GameEnum.MypageReactionType.HEAD_MANY_TOUCH);					
					}
					else
					{
						//そうじゃない
						isReactionPlay = PlayCharacterReaction(GameEnum.MypageReactionType.HEAD_TOUCH);
					}

					// The count rises only when a reaction motion was found, so touches without
					// matching data do not move toward the MANY_TOUCH variant.
					if(isReactionPlay)
					{
						_headTouchCount++;
					}

				}
					break;
				case CharacterModelDefine.BodyType.CHEST:
				{
					//胸だった場合

					if (_chestTouchCount >= GameDefine.MYPAGE_REACTION_HATE_TOUCH_COUNT)
					{
						//閾値超えたら
						isReactionPlay = PlayCharacterReaction(GameEnum.MypageReactionType.CHEST_MANY_TOUCH);
						
					}
					else
					{
						//そうじゃない
						isReactionPlay = PlayCharacterReaction(GameEnum.MypageReactionType.CHEST_TOUCH);
					}

					if(isReactionPlay)
					{
						_chestTouchCount++;
					}

				}
					break;
					
				default:
				{
					// Other parts never interrupt a head or chest reaction, and their reactions
					// are not counted.
					if(_currentMotionType != MotionType.CHEST && _currentMotionType != MotionType.HEAD)
					{
						PlayCharacterReaction(GameEnum.MypageReactionType.TOUCH);
					}
				}
					break;
			}
		}

		private bool CheckCondition()
		{
			if (ReactionCondition == null)
			{
				return true;
			}

			// Each subscriber is called separately because invoking the multicast delegate
			// directly would return only the last result; the first false stops the check.
			foreach (Func<bool> func in ReactionCondition.GetInvocationList())
			{
				if (func() == false)
				{
					return false;
				}
			}

			return true;
		}

		private IEnumerator _CreateMotionCache(Action loadEndProcess = null)
		{
			var motionList = _GetMotionIdList();
			foreach (var currentName in motionList)
			{
				_motionList.AddCache(currentName);
			}

			// All AddCache requests are queued before waiting, and the callback runs once the
			// cache reports it is no longer loading.
			yield return new WaitWhile(() => _motionList.isLoading);
			loadEndProcess.InvokeSafe();
		}
		
		/// <summary>
		/// モデルで使われているモーションID一覧を取得
		/// </summary>
		/// <returns></returns>
		private List<string> _GetMotionIdList()
		{
			// The idle motion comes first, then each reaction id mapped to its motion name;
			// duplicates are not removed.
			var motionIdList = new List<string>();

			motionIdList.Add(_charaModelParam.idleMotionName);

			//リアクションに使われているモーション
			if (null != _charaModelParam.reactionMotionIds)
			{
				foreach (var item in _charaModelParam.reactionMotionIds)
				{
					motionIdList.Add(DalnomexResourceDefine.Motion.GetMypageMotion(item));
				}
			}

			return motionIdList;
		}

		IEnumerator _LoadVoice(string voiceId, Action<MypageVoiceInfo> callback)
		{
			// Each voice gets its own loader; on success it travels in MypageVoiceInfo and is
			// destroyed by PlayTalkAndDestroy, on failure it is destroyed here.
			AssetLoader vocieLoader = gameObject.AddComponent<AssetLoader>();

			AudioClip voice = null;

			var assetName = DalnomexResourceDefine.Voice.GetAssetName(voiceId);

			vocieLoader.LoadMainAsset<AudioClip>(assetName,
				(isSuccess, mainAsset) => { voice = mainAsset; });

			// The load callback sets voice, so null after loading means the asset was not
			// obtained.
			yield return new WaitWhile(() => vocieLoader.IsLoading);

			if (voice == null)
			{
				//アセットがない場合は再生せず次に
				Debug.Log("Voice load faild. voice name: " + assetName);
				Destroy(vocieLoader);
				callback.InvokeSafe(null);
				yield break;
			}
			callback.InvokeSafe(new MypageVoiceInfo(voice, vocieLoader));
		}

		/// <summary>
		/// Returns true as soon as a motion is found, even though voice loading and playback
		/// continue asynchronously afterward.
		/// </summary>
		private bool PlayCharacterReaction(GameEnum.MypageReactionType reactionType)
		{
			var motion = _GetRandomReactionMotion(reactionType);

			if (motion == null)
			{
				Debug.Log(string.Format("{0} Reaction Motion Null", reactionType));

				return false;
			}

			var type = this.MotionFromReaction(reactionType);

			string voiceId = motion.voiceId;
			if (string.IsNullOrEmpty(voiceId))
			{
				//ボイスIDがない場合は再生して次に
				_PlayCharacterMotion(motion.resourceId, type);
			}
			else
			{
				// With a voice, the motion starts only after the clip loads, and the clip length
				// lets OTHER reactions wait for the voice before returning to idle.
				StartCoroutine(_LoadVoice(voiceId, assets =>
				{   
					MypageVoiceInfo voice = assets;
					if (voice != null)
					{  //再生と同時にアセットを削除するコルーチンを再生
						this._PlayCharacterMotion(motion.resourceId, type, voice.clip.length);
						this.StartCoroutine(this.PlayTalkAndDestroy(voice));
					}
					else
					{
						this._PlayCharacterMotion(motion.resourceId, type);
					}
				}));
			}

			return true;
		}
		
		//再生と同時にアセットを削除するコルーチン
		private IEnumerator PlayTalkAndDestroy(MypageVoiceInfo voice)
		{
			//音声再生
			CharacterModelController model = CharacterManager.Instance.GetCharacterModel(_charaModelParam.modelIndex);
			// The loader is destroyed even without a model, so the clip is not left loaded.
			if (model == null)
			{
				Destroy(voice.loader);
				yield break;
			}

			model.PlayTalk(voice.clip);

			//音声の尺待ってアセット削除
			yield return new WaitForSeconds(voice.clip.length);
			Destroy(voice.loader);
		}


		/// <summary>
		/// Head and chest reaction types map to HEAD and CHEST; TOUCH and any other type become
		/// OTHER.
		/// </summary>
		private MotionType MotionFromReaction(GameEnum.MypageReactionType reactionType)
		{
			MotionType type;
			if (reactionType == GameEnum.MypageReactionType.HEAD_TOUCH
				|| reactionType == GameEnum.MypageReactionType.HEAD_MANY_TOUCH)
			{
				type = MotionType.HEAD;
			}
			else if (reactionType == GameEnum.MypageReactionType.CHEST_TOUCH
				|| reactionType == GameEnum.MypageReactionType.CHEST_MANY_TOUCH)
			{
				type = MotionType.CHEST;
			}
			else
			{
				type = MotionType.OTHER;
			}

			return type;
		}

		private MypageReactionMotionInfo _GetRandomReactionMotion(GameEnum.MypageReactionType reactionType)
		{
			var data = DalnomexDataManager.GetMaster().GetMypageReactionMotionList(_charaModelParam.idleMotionId, reactionType, _charaModelParam.chara.characterId);
			
			//ここから同じリアクションだが、衣装違いは抽出から除外
			if (null == data)
			{
				return null;
			}

			// Picks a motion id first, then an entry with that id, so ids are equally likely. With
			// entries A, A, B, the ids A and B each get one half, and then one of the two A
			// entries is taken.
			var uniqueReactionMotionIdList = new List<string>();

			foreach (var item in data)
			{
				if (!uniqueReactionMotionIdList.Contains(item.mypageReactionMotionId))
				{
					uniqueReactionMotionIdList.Add(item.mypageReactionMotionId);
				}
			}

			var rand = UnityEngine.Random.Range(0, uniqueReactionMotionIdList.Count);

			var uniqueData = data.FindAll(x => x.mypageReactionMotionId == uniqueReactionMotionIdList[rand]);

			if(0 == uniqueData.Count)
			{
				return null;
			}
			rand = UnityEngine.Random.Range(0, uniqueData.Count);

			return uniqueData[rand];
		}

		/// <summary>
		/// HEAD and CHEST use no start transition and call back after the motion length. OTHER
		/// calls back after voiceLength plus MYPAGE_REACTION_VOICE_WAIT_TIME; with a 2.0s voice and
		/// a 0.5s wait, idle resumes after 2.5s, whatever the motion length.
		/// </summary>
		private void _PlayCharacterMotion(string motionName, MotionType type, float voiceLength = 0.0f)
		{
			if (string.IsNullOrEmpty(motionName))
			{
				Debug.Log("motionName not faund.");
				return;
			}
			var transitionTime = 0.0f;
			var endTransitionTime = GameDefine.MYPAGE_REACTION_MOTION_END_TRANSITION_TIME;
			var waitTime = 0.0f;
			if(type == MotionType.OTHER)
			{
				transitionTime = GameDefine.MYPAGE_REACTION_OTHER_MOTION_TRANSITION_TIME;
				endTransitionTime = GameDefine.MYPAGE_REACTION_OTHER_MOTION_TRANSITION_TIME;
				waitTime = voiceLength + GameDefine.MYPAGE_REACTION_VOICE_WAIT_TIME;
			}
			// Set before the coroutine starts, so default touches are blocked immediately.
			_currentMotionType = type;
			var chara = _charaModelParam;

			// リアクションモーション再生
			StartCoroutine(_PlayMotion(motionName, transitionTime, () =>
			{
				// Cleared before the model check, so blocking ends even when the model is gone.
				_currentMotionType = MotionType.NONE;
				var cont = CharacterManager.Instance.GetCharacterModel(_charaModelParam.modelIndex);
				if(cont == null)
				{
					return;
				}
				// 再生終了したらアイドルモーションに戻す
				StartCoroutine(_PlayMotion(chara.idleMotionName, endTransitionTime));

				if(type == MotionType.OTHER)
				{
					cont.ResetLookTarget();
				}

			}, waitTime));
		}


		/*
		 * モーションを再生
		 * @param motionName : モーションの名前
		 * @param transitionDuration : モーションの再生にかかる時間
		 * @param callback : モーション再生完了時に実行したい処理
		 * @param callBackWaitTime : コールバックまでの待機時間
		 */
		private IEnumerator _PlayMotion(string motionName, float transitionDuration = 0.0f, Action callback = null, float callBackWaitTime = 0.0f)
		{
			if (string.IsNullOrEmpty(motionName))
			{
				yield break;
			}

			// モーションデータを取得
			var motion = _motionList.GetMotion(motionName);
			if (motion == null)
			{
				yield break;
			}

			// キャラクターにモーションを適用
			var model = CharacterManager.Instance.GetCharacterModel(_charaModelParam.modelIndex);
			if (model == null)
			{
				yield break;
			}

			model.PlayMotion(motion, transitionDuration);
			// Each started motion takes a new index. If a reaction gets 5 and another touch starts
			// 6 before the wait ends, the first coroutine sees 6 and quits, so only the newer one
			// returns to idle.
			_charaModelParam.currentMotionIndex++;
			var motionIndex = _charaModelParam.currentMotionIndex;
			if (callback != null)
			{
				// A positive callBackWaitTime replaces the motion length; otherwise the callback
				// fires 0.1s before the motion ends.
				var time = callBackWaitTime > 0.0f ? callBackWaitTime : motion.length - 0.1f; // 0.1sec余裕を持たせる
				yield return new WaitForSeconds(time);

				var currentMoitonIndex = _charaModelParam.currentMotionIndex;
				if (!enabled || currentMoitonIndex != motionIndex) //モーションが2個以上連続で再生されてたら後に再生されたモーションに処理を任せる
				{
					yield break;
				}

				callback.Invoke();
			}
		}

		#region Reset

		/// <summary>
		/// リセット
		/// </summary>
		public void Reset()
		{
			// Called from OnDestroy; it removes the motion cache component, and Initialize must
			// run again before motions can play.
			Destroy(_motionList);
		}
		#endregion
	}
}
