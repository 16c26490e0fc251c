/*
 * Shows one character's profile in the tutorial: names, voice actor, description and face texture.
 * Its voice button plays an intro on that character's 3D model, identified by a model index from
 * the selection view. PlayIntro loads the looping intro motion and the intro voice in parallel on
 * two dedicated loaders, waits for both callbacks, then plays talk and motion for the length of
 * the clip before returning to idle. IsTouch and IsPlaying let the selection view ignore taps on
 * the panel and stop an intro when the page changes.
 */
using System.Collections;
using UnityEngine;
using Home.Character;
using System.Collections.Generic;
using Network;
using TalsaRa;
using CharacterInfo = Network.CharacterInfo;

namespace Home.Tutorial
{
	public class TutorialCharaInfoObject : MonoBehaviourExtend
	{
		/// <summary>
		/// Matches the two loaders used in PlayIntro: index 0 for the motion, index 1 for the
		/// voice. It is also the callback count that PlayIntro waits for.
		/// </summary>
		private const int LOADER_NUM = 2;

		#region Inspector

		[SerializeField] private UILabel _jaNameLabel;
		[SerializeField] private UILabel _enNameLabel;
		[SerializeField] private UILabel _cvLabel;
		[SerializeField] private UILabel _descriptionLabel;
		[SerializeField] private DalnomexButtonBase _voiceButton;
		[SerializeField] private TextureAssetLoader _charaTextureLoader;
		[SerializeField] private UIWidget _widget;

		#endregion

		#region Member

		private CharacterInfo _info;
		private int _modelIndex;
		private MotionDefine _idleMotion;
		private List<AssetLoader> _loader;
		private Coroutine _introCoroutine;
		
		#endregion

		#region Property

		/// <summary>
		/// Set by any press on the panel; the selection view reads and clears it to ignore that
		/// same tap on the model.
		/// </summary>
		public bool IsTouch { get; set; }
		public bool IsPlaying { get; private set; }
		public UIWidget Widget { get { return _widget; } }

		#endregion

		#region Unity Event

		void Awake()
		{
			_loader = new List<AssetLoader>();
			for(int i = 0; i < LOADER_NUM; i++)
			{
				_loader.Add(this.gameObject.AddComponent<AssetLoader>());
			}
		}

		#endregion

		#region Public
		
		public void OnColliderPress()
		{
			IsTouch = true;
		}

		public void SetIdleMotionDefine(MotionDefine motion)
		{
			_idleMotion = motion;
		}

		public void SetView(CharacterInfo info, int modelIndex)
		{
			// Reusing the panel for another character resets IsPlaying, so a new intro can start
			// even if the old coroutine was stopped from outside.
			IsPlaying = false;

			_info = info;
			_modelIndex = modelIndex;
			_jaNameLabel.text = info.name.ja;
			_enNameLabel.text = info.name.en;
			_cvLabel.text = info.cv;
			_descriptionLabel.text = info.description;
			// Assigning rather than adding means repeated SetView calls keep one handler.
			_voiceButton.onClick = OnVoiceButton;
			_charaTextureLoader.LoadAsset(DalnomexResourceDefine.Image.GetCharacterFace(info.assetId));
		}

		public void SetVoiceButtonActive(bool active)
		{
			if(active)
			{
				_voiceButton.Enabled();
			}
			else
			{
				_voiceButton.Disable();
			}
		}
		#endregion

		#region Private

		private void OnVoiceButton()
		{
			// Marking the touch first stops the selection view from also reading this press as a
			// tap on the model.
			OnColliderPress();
			if(IsPlaying) return;
			_introCoroutine = StartCoroutine(PlayIntro());
		}

		private IEnumerator PlayIntro()
		{
			IsPlaying = true;
			SetVoiceButtonActive(false);
			// 読み込みフラグ
			MotionDefine lpMotion =  null;
			AudioClip audio = null;

			// モーション名規則 tutorial_intro_<Character ID>_lp
			string motionName = DalnomexResourceDefine.Motion.GetTutorialIntroMotion(_info.characterId);

			// 非同期で並走させるので,カウントアップ
			int loadCount = 0;
			// 非同期でモーションをロード
			_loader[0].LoadMainAsset<MotionDefine>(motionName + "_lp",
					(isSuccess, mainAsset) => {
						if(isSuccess)
						{
							lpMotion = mainAsset;
						}
						// Counted on failure too, so the wait below always ends; a failed asset
						// only leaves its variable null.
						loadCount++;
					});
			_loader[1].LoadMainAsset<AudioClip>(
					DalnomexResourceDefine.Voice.GetTutorialCharaIntro(_info.characterId) ,
					(isSuccess, mainAsset) => {
						if(isSuccess)
						{
							audio = mainAsset;
						}
						loadCount++;
					});

			while(loadCount != LOADER_NUM)
			{
				yield return 0;
			}

			// Both assets are required; if either failed, the button is simply re-enabled.
			if(lpMotion != null && audio != null)
			{
				// 視線誘導の確認
				CharacterManager.Instance.SetCharacterLookTarget(_modelIndex, GameCameraController.Instance.GetActiveCameraTransform(), 1f);
				
				// キャラクターの演出開始
				CharacterModelController model = CharacterManager.Instance.GetCharacterModel(_modelIndex);
				model.PlayTalk(audio);
				// Set to loop so the motion lasts for the whole clip, whatever the clip's length.
				lpMotion.isLoop = true;
				model.PlayMotion(lpMotion, 0.4f);

				// 時間経過で終わる 200ms を引いて調整
				yield return new WaitForSeconds(audio.length - 0.2f);

				// 視線誘導解除
				CharacterManager.Instance.GetCharacterModel(_modelIndex).ResetLookTarget();

				// idleモーション再生
				if(_idleMotion != null)
				{
					model.PlayMotion(_idleMotion, 0.5f);
				}
			}

			IsPlaying = false;
			SetVoiceButtonActive(true);
		}

		public void StopIntro()
		{
			// Stopping the coroutine skips its ending, so the flag and button are restored here.
			// The model's motion is left to the caller, since the idle motion is not replayed
			// here.
			IsPlaying = false;
			SetVoiceButtonActive(true);
			StopCoroutine(_introCoroutine);

			// 視線誘導解除
			CharacterManager.Instance.GetCharacterModel(_modelIndex).ResetLookTarget();
		}
		#endregion
	}
}
