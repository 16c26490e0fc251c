/*
 * Shows a character's training voice line as a label that scales up over the training display, and
 * plays the matching voice clip if the entry has one. Execute is a coroutine that picks a random
 * line for the situation type, loads and plays the audio, then scales the label in and hides it
 * after a fixed time. It marks two completion flags, one for audio and one for text. Update
 * destroys the object once both flags are set, or when the user taps after the text has appeared.
 * OnDestroy always fires the finish callbacks, so callers are notified however the object ends.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TalsaRa;
using TalsaRa.InvokeExtension;

namespace Home.Training
{
	public class TrainingVoiceController : MonoBehaviourExtend
	{
		/// <summary>
		/// Seconds the text stays visible after its scale-in, before it is hidden.
		/// </summary>
		private const float _maxDisplaySec = 3.0f;
		/// <summary>
		/// Target scale used when Execute is called with to == 0.
		/// </summary>
		private const float _defaultScale = 1.2f;

		[SerializeField]
		private UILabel _label;

		private Vector3 _startScale = Vector3.zero;

		/// <summary>
		/// Length of the DOScale tween and of the wait that follows it; nothing in this class
		/// changes it from 0.
		/// </summary>
		private float _duration = 0.0f;

		/// <summary>
		/// Cleared once the line has been shown or skipped; while false, a tap ends the object in
		/// Update.
		/// </summary>
		private bool _existing = true;
		private bool _finished = false;

		private bool _voiceCompleted = false, _textCompleted = false;

		private System.Action _Onfinished;
		private System.Action _VoiceFinished;

		private void Start()
		{
			transform.localScale = _startScale;

			_existing = true;
			_finished = false;
			_voiceCompleted = false;
			_textCompleted = false;

			// The widget is anchored 330 to 438 units above the bottom of the enclosing
			// TrainingTopDisplay, which must exist among the parents.
			UIWidget widget = WeakAddComponent<UIWidget>(gameObject);
			TrainingTopDisplay display = GetComponentInParent<TrainingTopDisplay>();
			widget.bottomAnchor.Set(display.transform, 0f, 330f);
			widget.topAnchor.Set(display.transform, 0f, 438f);
		}

		private void OnDestroy()
		{
			// VoiceFinished clears its callback after one call, so the voice callback fires at
			// most once between this and the clip timer.
			VoiceFinished();
			_Onfinished.InvokeSafe();
			
			_label = null;
		}

		private void Update()
		{
			if(_finished || (_voiceCompleted && _textCompleted))
			{
				GameObject.Destroy(gameObject);
				return;
			}
			else
			{
				// Tapping only works after the text phase has started or the line was skipped, so
				// an early tap cannot cut the scale-in short.
				if(!_existing && InputManager.isDown)
				{
					_finished = true;
				}
			}
		}

		public System.Collections.IEnumerator Execute(string characterId, GameEnum.VoiceSituationType type, System.Action OnPlayed, System.Action Onfinished, System.Action voiceFinished, bool onText, float to = 0.0f)
		{
			_Onfinished = Onfinished;
			_VoiceFinished = voiceFinished;

			List<Network.VoiceInfo> voices = DalnomexDataManager.GetMaster().GetVoiceInfoList(type);
			// On any of these early exits neither completion flag is set, so the object stays
			// until the user taps.
			if(voices == null || voices.Count == 0)
			{
				_existing = false;

				yield break;
			}

			List<Network.VoiceInfo> speakerData = new List<Network.VoiceInfo>();
			for(int i = 0; i < voices.Count; i++)
			{
				Network.VoiceInfo v = voices[i];
				if(v.characterId == characterId)
				{
					speakerData.Add(v);
				}
			}

			if(speakerData == null || speakerData.Count == 0)
			{
				_existing = false;

				yield break;
			}

			// The index comes only from the situation type, for example 0 to 2 for TRAINING_NOW,
			// and is not checked against speakerData.Count.
			int index = GetVoiceIndex(type);
			Network.VoiceInfo voice = speakerData[index];
			if(voice == null)
			{
				_existing = false;

				yield break;
			}

			_label.text = voice.text;

			// 音声があれば再生
			string voiceId = voice.voiceId;
			if(!string.IsNullOrEmpty(voiceId))
			{
				SoundManager.StopVoice();

				var loader = gameObject.AddComponent<AssetLoader>();

				float time = 0.0f;
				loader.LoadMainAsset<AudioClip>(
						DalnomexResourceDefine.Voice.GetAssetName(voiceId),
						(isSuccess, clip) => {
							if(isSuccess) {
								// time is captured by the later timer; if loading fails it stays
								// 0, so the voice is treated as finished at once.
								time = clip.length;
								SoundManager.PlayVoice(clip);
								OnPlayed.InvokeSafe();
							}
						} );

				// 読み込み完了を待つ
				while(loader.IsLoading) {
					yield return null;
				}

				// voice.length や AudioSource.length だと音声の長さが足りないようなので、AudioClip.length を使用して尺を合わせる
				StartCoroutine(TrainingCharacterManager.Instance.ActionCallback(new WaitForSeconds(time), 
					() =>
					{
						// The loader is removed only after the clip's length has passed, which
						// ties the end of the voice to the clip itself.
						GameObject.Destroy(loader);

						VoiceFinished();
					} ) );
			}
			else
			{
				_voiceCompleted = true;
			}

			if(onText)
			{
				// テキスト表示
				transform.DOScale(to == 0.0f ? _defaultScale : to, _duration);
				yield return new WaitForSeconds(_duration);

				_existing = false;

				// 調整した時間経過で除外
				yield return new WaitForSeconds(_maxDisplaySec);

				// オブジェクトが存在している場合のみスケールを0にする
				if(this != null && transform != null)
				{
					// The guard covers the object having been destroyed by a tap during the waits
					// above.
					transform.localScale = Vector3.zero;
				}

				_textCompleted = true;
			}
			else
			{
				_existing = false;

				_textCompleted = true;
				// Without text the label is hidden at once, and only the voice decides when the
				// object is destroyed.
				transform.localScale = Vector3.zero;
			}
		}

		private void VoiceFinished()
		{
			_voiceCompleted = true;

			_VoiceFinished.InvokeSafe();
			_VoiceFinished = null;
		}

		private int GetVoiceIndex(GameEnum.VoiceSituationType type)
		{
			// Unlisted types keep count 1, so they always use the first matching line.
			int result = 0;
			int count = 1;

			if(type == GameEnum.VoiceSituationType.TRAINING_CHEER)
			{
				count = 1;
			}
			else if(type == GameEnum.VoiceSituationType.TRAINING_NOW)
			{
				count = 3;
			}
			else if(type == GameEnum.VoiceSituationType.TRAINING_DONE)
			{
				count = 3;
			}

			// Random.Range with ints excludes the upper bound, so count 3 yields 0, 1 or 2.
			result = Random.Range(0, count);

			return result;
		}
	}
}
