/*
 * Runs the tutorial character-select carousel. SetView places every character model at a fixed
 * slot around the camera and loads each idle motion. It then waits until every model index and
 * idle motion is recorded before enabling the arrows. Arrow presses move the selection with
 * wraparound, update the pager dots, tween the camera to the new model, and slide in the second of
 * two alternating info panels. Any talking or intro on the old character is stopped. While nothing
 * is moving, a tap on a model plays a touch or head-touch reaction with voice and then restores
 * idle. _enableMove blocks input during setup and slide animations.
 */
using System.Collections;
using System.Linq;

using UnityEngine;
using Character;
using DG.Tweening;

using Network;
using TalsaRa;
using System.Collections.Generic;
using Home.Character;

using TalsaRa.InvokeExtension;
using CharacterInfo = Network.CharacterInfo;

namespace Home.Tutorial
{
	public class TutorialCharaSelectView : TutorialViewBase
	{
		/// <summary>
		/// Camera height and the z-distance kept between the camera and the selected model, both
		/// when set up and after each move.
		/// </summary>
		private const float CAMERA_POS_Y = 1.12f;
		private const float CAMERA_DELTA_Z = 2.7f;

		#region Inspector

		[SerializeField] private DalnomexButtonBase[] _rightArrow;
		[SerializeField] private DalnomexButtonBase[] _leftArrow;
		[SerializeField] private UISprite[] _pagerDots;
		[SerializeField] private DalnomexButtonBase _confirmButton;
		[SerializeField] private TutorialCharaInfoObject[] _characterInfoObjects;

		#endregion

		#region Member

		/// <summary>
		/// A y rotation of -180 turns the camera to look back toward -z, where the model slots are.
		/// </summary>
		private readonly Vector3 CAMERA_ROTATION = new Vector3(3.0f, -180.0f, 0.0f);
		private readonly Color CURRENT_DOT_COLOR = Color.white;
		private readonly Color DEFAULT_DOT_COLOR = new Color(1f, 1f, 1f, 0.3f);

		/// <summary>
		/// Maps character ID to the model index given by CharacterManager; IDs must be unique,
		/// because Dictionary.Add throws on a duplicate.
		/// </summary>
		private Dictionary<string, int> _characterModelIndexDic;
		/// <summary>
		/// Keyed by position in _characterInfoList, not by model index; GetCharacterIndex converts
		/// between the two.
		/// </summary>
		private Dictionary<int, MotionDefine> _characterIdleMotionDic;
		private List<CharacterInfo> _characterInfoList;
		private int _currentCharacterIndex;
		/// <summary>
		/// Which of the two info panels (0 or 1) is currently on screen.
		/// </summary>
		private int _currentCharacterInfoIndex;
		private bool _enableMove;
		private bool _isTouchActive;
		private List<AssetLoader> _motionLoader;
		private AssetLoader _voiceLoader;
		private Sequence _arrowSeq;
		
		#endregion

		#region Unity Event

		void Awake()
		{
			_motionLoader = new List<AssetLoader>();
			// One loader per pager dot; PlayTouchMotionAndTalk picks the loader by model index, so
			// model indices must be below the dot count.
			for(int i = 0; i < _pagerDots.Length; i++)
			{
				_motionLoader.Add(this.gameObject.AddComponent<AssetLoader>());
			}
			_voiceLoader = this.gameObject.AddComponent<AssetLoader>();
		}

		public IEnumerator SetView(List<CharacterInfo> characterInfoList)
		{
			_enableMove = false;
			_characterModelIndexDic = new Dictionary<string, int>();
			_characterIdleMotionDic = new Dictionary<int, MotionDefine>();
			_characterInfoList = characterInfoList;
			SetCamera();

			foreach(var one in _rightArrow)
			{
				one.onClick = OnRightArrowButton;
			}

			foreach(var one in _leftArrow)
			{
				one.onClick = OnLeftArrowButton;
			}

			for(int i = 0; i < characterInfoList.Count; i++)
			{
				// All models load at the same time; each coroutine fills both dictionaries, which
				// the loop below polls.
				StartCoroutine(SetCharacterModel(i, characterInfoList[i].characterId));
			}

			for(int i = 0; i < _pagerDots.Length; i++)
			{
				_pagerDots[i].color = (i == 0) ? CURRENT_DOT_COLOR : DEFAULT_DOT_COLOR;
			}

			// The model index is added as soon as loading starts, but the idle motion only once
			// both loads finish, so this waits for the slower second dictionary.
			while(_characterModelIndexDic.Values.Count != characterInfoList.Count 
				|| _characterIdleMotionDic.Values.Count != characterInfoList.Count)
			{
				yield return 0;
			}


			// default座標がずれるとズレるので,初期化して保管しておく
			_leftArrow[0].transform.localPosition  = Vector3.zero;
			_rightArrow[0].transform.localPosition = Vector3.zero;
			StartArrowAnimation();
			
			//1体目選択
			_currentCharacterIndex = 0;

			// 1回目だけは別途いじるため,Playしてないが,常時タッチを有効化
			SetActiveCharacterTouch(true);

			//操作有効化
			_enableMove = true;
		}

		private void SetCamera()
		{
			GameCameraController.Instance.SetCharacterRenderingMode(GameCameraController.RenderingType.OPAQUE);
			GameCameraController.Instance.SetFOV(30.0f);
			GameCameraController.Instance.baseRotationEulerAngles = CAMERA_ROTATION;
			
			// XYZ軸
			Vector3 charaPos = GetCharacterPosition(0);

			GameCameraController.Instance.cameraLocalPosition = Vector3.zero;
			GameCameraController.Instance.cameraLocalRotation = Quaternion.Euler(Vector3.zero);
			// For slot 0 at (2, 0, -5.7) this gives a base position of (2, 1.12, -3.0).
			GameCameraController.Instance.basePosition = new Vector3(charaPos.x, CAMERA_POS_Y, charaPos.z + CAMERA_DELTA_Z);
		}

		private IEnumerator SetCharacterModel(int index, string characterId)
		{
			MotionDefine charaMotion = null;
			CharacterModelSet charaModel = new CharacterModelSet();
			charaModel.CreateModelSetBase(characterId);

			int characterModelIndex = CharacterManager.Instance.GetFreeModelIndex();
			_characterModelIndexDic.Add(characterId, characterModelIndex);
			
			//UI情報
			if(index == 0)
			{
				// Only the first character fills the visible panel up front; other panels are
				// filled as they slide in.
				_characterInfoObjects[_currentCharacterInfoIndex].SetView(_characterInfoList[0], characterModelIndex);
			}

			//モーションロード
			bool isMotionLoading = true;
			AssetLoader motionLoader = this.gameObject.AddComponent<AssetLoader>();
			motionLoader.LoadMainAsset<MotionDefine>(DalnomexResourceDefine.Motion.GetCharaTop(characterId),
					(isSuccess, mainAsset) => {
				// Cleared on failure too, so the wait ends; a failed load records a null idle
				// motion.
				isMotionLoading = false;
				if(!isSuccess)
				{
					return;
				}

				charaMotion = mainAsset;
			});

			//モデルロード
			bool isModelLoading = true;
			CharacterManager.Instance.UpdateHumanModel(characterModelIndex, charaModel.Body, charaModel.Face, charaModel.Hair, charaModel.Accessaries, 
					isSuccess =>
					{
						isModelLoading = false;
					});

			//Assetset読み込み待ち
			while(isModelLoading || isMotionLoading)
			{
				yield return 0;
			}

			// モーション,座標のセット
			_characterIdleMotionDic.Add(index, charaMotion);
			if(index == 0)
			{
				_characterInfoObjects[_currentCharacterInfoIndex].SetIdleMotionDefine(charaMotion);
			}
			CharacterManager.Instance.SetCharacterPosition(characterModelIndex, GetCharacterPosition(index));

			//モデル再生
			CharacterModelController model = CharacterManager.Instance.GetCharacterModel(characterModelIndex);
			if(model != null)
			{
				model.PlayMotion(charaMotion);
				model.SetEnableColliders(true);
			}
		}

		public void DestroyAllCharacter()
		{
			CharacterManager.Instance.DestroyAllCharacter();
		}

		#endregion

		#region CallBack

		public void OnRightArrowButton()
		{
			if(!_enableMove) return;
			// The right arrow advances to the next index, which MoveCharacterLeft computes.
			MoveCharacterLeft();
		}

		public void OnLeftArrowButton()
		{
			if(!_enableMove) return;
			MoveCharacterRight();
		}

		public void SetConfirmButton(System.Action<CharacterInfo> action)
		{
			_confirmButton.onClick = ()=>
			{
				// The index is read when the button is clicked, so it confirms whichever character
				// is selected then.
				action.Invoke(_characterInfoList[_currentCharacterIndex]);
			};
		}
		
		public void SetActiveCharacterTouch(bool active)
		{
			_isTouchActive = active;
		}

		private void MoveCharacterRight()
		{
			// Wraps backward: with 6 characters, index 0 goes to 5, and 3 goes to 2.
			int next = (_currentCharacterIndex != 0) ? _currentCharacterIndex - 1 : _characterInfoList.Count - 1;
			int nextModelIdx = _characterModelIndexDic[_characterInfoList[next].characterId];
			
			// 下部の状態を現在位置から1つ新しい位置
			SetPagerDotsView(_currentCharacterIndex, next);

			// キャラクターの情報を移動させる
			MoveCharacterInfoRight(next, nextModelIdx);

			// キャラクターの移動
			CharacterMoveAnimation(nextModelIdx);

			// _currentCharacterIndexを入れ替える
			_currentCharacterIndex = next;
		}

		private void MoveCharacterLeft()
		{
			// 初期化するときは現在の選択状態から新しい番号を入れるので,現在の番号の場合は最大値をいれ,それ以外は番号を足し算して上位番号にする

			int next = (_currentCharacterIndex != _characterInfoList.Count - 1) ? _currentCharacterIndex + 1 : 0;
			int nextModelIdx = _characterModelIndexDic[_characterInfoList[next].characterId];
			
			// 下部の状態を現在位置から1つ新しい位置
			SetPagerDotsView(_currentCharacterIndex, next);

			// キャラクターの情報を移動させる
			MoveCharacterInfoLeft(next, nextModelIdx);

			// キャラクターの移動
			CharacterMoveAnimation(nextModelIdx);

			// _currentCharacterIndexを入れ替える
			_currentCharacterIndex = next;
		}

		private void SetPagerDotsView(int currentIndex, int nextIndex)
		{
			// 下部のドットの位置準備
			_pagerDots[currentIndex].color = DEFAULT_DOT_COLOR;
			_pagerDots[nextIndex].color = CURRENT_DOT_COLOR;
		}

		private void MoveCharacterInfoRight(int nextCharacterIndex, int nextModelIndex)
		{
			// 現在の情報があるのとは別の場所に新しいシナリオを置くので,1番目と0番目を交互に読み込んで利用
			int next = (_currentCharacterInfoIndex != 0) ? 0 : 1;
			// The incoming panel starts one screen width plus a 30-unit gap to the left of the
			// visible one.
			_characterInfoObjects[next].x = _characterInfoObjects[_currentCharacterInfoIndex].x - ScreenManager.ScreenSize.x - 30f;
			_characterInfoObjects[next].SetView(_characterInfoList[nextCharacterIndex], nextModelIndex);
			_characterInfoObjects[next].SetIdleMotionDefine(_characterIdleMotionDic[nextCharacterIndex]);
			CharacterInfoMoveAnimation(_currentCharacterInfoIndex, next);
			// 元いたのを停止させる
			StopMotionAndTalk(_characterModelIndexDic[_characterInfoList[_currentCharacterIndex].characterId]);
			// Indeを入れ替える
			_currentCharacterInfoIndex = next;
		}

		public void KillArrowAnimation()
		{
			if(_arrowSeq != null)
			{
				// 残ったら再生するので再生終了
				_arrowSeq.Kill(false);
			}
		}

		private void MoveCharacterInfoLeft(int nextCharacterIndex, int nextModelIndex)
		{
			// 現在の情報があるのとは別の場所に新しいシナリオを置くので,1番目と0番目を交互に読み込んで利用
			int next = (_currentCharacterInfoIndex != 0) ? 0 : 1;
			// Mirror of the right move: the incoming panel starts one screen width plus 30 to the
			// right.
			_characterInfoObjects[next].x = _characterInfoObjects[_currentCharacterInfoIndex].x + ScreenManager.ScreenSize.x + 30f;
			_characterInfoObjects[next].SetView(_characterInfoList[nextCharacterIndex], nextModelIndex);
			_characterInfoObjects[next].SetIdleMotionDefine(_characterIdleMotionDic[nextCharacterIndex]);
			CharacterInfoMoveAnimation(_currentCharacterInfoIndex, next);
			// 元いたのを停止させる
			StopMotionAndTalk(_characterModelIndexDic[_characterInfoList[_currentCharacterIndex].characterId]);
			// Indeを入れ替える
			_currentCharacterInfoIndex = next;
		}

		private void CharacterMoveAnimation(int nextModelIndex)
		{
			Vector3 nextPosition = CharacterManager.Instance.GetCharacterModel(nextModelIndex).transform.position;
			// Uses the same height and z-offset as SetCamera, so each character is framed the same
			// way after a move.
			Vector3 toPosition = new Vector3(nextPosition.x, CAMERA_POS_Y, nextPosition.z + CAMERA_DELTA_Z);
			DOTween.To(() => GameCameraController.Instance.basePosition, (x) => GameCameraController.Instance.basePosition = x, toPosition, DalnomexCommonAnimation.SHORT_DURATION)
					.SetEase(DalnomexCommonAnimation.MOVE_EASE);
		}

		private void CharacterInfoMoveAnimation(int currentIndex, int nextIndex)
		{
			// Input stays blocked until both slides finish, so a second press cannot start another
			// move mid-animation.
			_enableMove = false;
			TutorialCharaInfoObject currentChara = _characterInfoObjects[currentIndex];
			TutorialCharaInfoObject nextChara = _characterInfoObjects[nextIndex];
			Sequence seq = DOTween.Sequence();
			// The outgoing target is the incoming start offset reversed. For example, if the next
			// panel starts 1000 to the right, the current one heads 1000 to the left.
			seq.Insert(0f, DalnomexCommonAnimation.CommonTransition.SpecifiedSlideOut(currentChara.Widget, new Vector3(currentChara.x - nextChara.x, currentChara.y, currentChara.z)));
			// The incoming panel takes the outgoing panel's old position.
			seq.Insert(0f, DalnomexCommonAnimation.CommonTransition.SpecifiedSlideOut(nextChara.Widget, currentChara.localPosition));
			seq.OnComplete(()=>{_enableMove = true;});
			seq.Play();
		}

		private Vector3 GetCharacterPosition(int index)
		{
			// Six slots along an arc in front of the camera; any other index falls back to slot
			// 0's position, so a seventh character would share it.
			switch(index)
			{
			case 0:
				return new Vector3(2f, 0f, -5.7f);
			case 1:
				return new Vector3(1f, 0f, -7.5f);
			case 2:
				return new Vector3(0f, 0f, -9.4f);
			case 3:
				return new Vector3(-1f, 0f, -9.4f);
			case 4:
				return new Vector3(-2f, 0f, -7.5f);
			case 5:
				return new Vector3(-3f, 0f, -5.7f);
			default:
				return new Vector3(2f, 0f, -5.7f);
			}
		}
		
		#endregion

		#region タップ

		/// <summary>
		/// 各キャラクターのタップ状態の検出
		/// </summary>
		void Update()
		{
			// Reacts on mouse-button release only when taps are enabled, no slide is running and
			// the current panel is not playing its intro.
			if(_isTouchActive &&
				Input.GetMouseButtonUp(0) &&
				_enableMove &&
				!_characterInfoObjects[_currentCharacterInfoIndex].IsPlaying)
			{
				// _characterInfos[_currentCharacterInfoIndex].IsTouch はボイスボタンを押したときなど情報側を触ったら無効
				if(_characterInfoObjects[_currentCharacterInfoIndex].IsTouch)
				{
					// The flag is consumed, so only this one release is ignored.
					_characterInfoObjects[_currentCharacterInfoIndex].IsTouch = false;
					return;
				}

				var touchData = CharacterManager.Instance.GetTouchedCharacterData(20f);
				if(touchData != null)
				{
					CharacterTouchAction(touchData);
				}
			}
		}

		private void CharacterTouchAction(CharacterTouchData data)
		{
			// タッチ動作を無効化
			SetActiveCharacterTouch(false);
			_characterInfoObjects[_currentCharacterInfoIndex].SetVoiceButtonActive(false);

			// アニメーションは普通はTOUCH 頭だったらHEAD_TOUCHになる
			GameEnum.MypageReactionType gmt = GameEnum.MypageReactionType.TOUCH;
			if(data.detail == CharacterModelDefine.BodyType.HEAD)
			{
				gmt = GameEnum.MypageReactionType.HEAD_TOUCH;
			}

			// The reaction plays on the currently selected character's model; the touch data only
			// decides whether it is a head touch.
			string characterId = _characterInfoList[_currentCharacterIndex].characterId;
			// あらかじめ配置されたAssetBundleからモーション情報と音声情報を取得
			int modelIndex = _characterModelIndexDic[characterId];
			string motionName = gmt == GameEnum.MypageReactionType.TOUCH ? DalnomexResourceDefine.Motion.GetTutorialTouchMotion(characterId) : DalnomexResourceDefine.Motion.GetTutorialHeadTouchMotion(characterId);
			string voice = gmt == GameEnum.MypageReactionType.TOUCH ? DalnomexResourceDefine.Voice.GetTutorialCharaTouch(characterId) : DalnomexResourceDefine.Voice.GetTutorialCharaHeadTouch(characterId);

			if(string.IsNullOrEmpty(motionName) || string.IsNullOrEmpty(voice))
			{
				// With no asset name there is nothing to play, so the disabled input is restored
				// at once.
				SetActiveCharacterTouch(true);
				// INTROのボイス再生ボタンのアクティブ化を戻す
				_characterInfoObjects[_currentCharacterInfoIndex].SetVoiceButtonActive(true);

				return;
			}

			StartCoroutine(PlayTouchMotionAndTalk(
					modelIndex,
					motionName,
					voice,
					gmt,
					() =>
					{
						// タッチ動作を有効化
						SetActiveCharacterTouch( true );

						// INTROのボイス再生ボタンのアクティブ化を戻す
						_characterInfoObjects[ _currentCharacterInfoIndex ].SetVoiceButtonActive( true );
					}));
		}

		private IEnumerator PlayTouchMotionAndTalk(int modelIndex, string motionName, string voiceName, GameEnum.MypageReactionType type, System.Action callback = null)
		{
			// モーションブレンドする場合は事前にモーションを再生する
			float duration = (type == GameEnum.MypageReactionType.TOUCH) ? 0.35f : 0.1f;

			bool isVoiceLoading = false;
			bool isMotionLoading = false;

			AudioClip audio = null;

			// With an empty name the voice is never loaded, audio stays null, and the reaction is
			// skipped below.
			if(!string.IsNullOrEmpty(voiceName))
			{
				isVoiceLoading = true;
				_voiceLoader.LoadMainAsset<AudioClip>(
						voiceName,
						(isSuccess, mainAsset) => {
							isVoiceLoading = false;
							if(isSuccess) {
								audio = mainAsset;
							}
						});
			}

			MotionDefine motion = null;
			// 読み込み完了を待つ
			isMotionLoading = true;
			_motionLoader[modelIndex].LoadMainAsset<MotionDefine>(motionName,
					(isSuccess, mainAsset) => {
						isMotionLoading = false;
						if(isSuccess) {
							motion = mainAsset;
						}
					});

			while(isVoiceLoading || isMotionLoading)
			{
				yield return 0;
			}

			if(audio != null && motion != null)
			{
				var model = CharacterManager.Instance.GetCharacterModel(modelIndex);
				if(model != null)
				{
					model.PlayTalk(audio);
					model.PlayMotion(motion, duration);

					// 時間分経過で終了
					float waitTime = (type == GameEnum.MypageReactionType.TOUCH) ? audio.length : motion.length;
					// For example, a body touch with a 2.0 s clip waits 2.0 - 0.35 = 1.65 s before
					// blending back to idle.
					yield return new WaitForSeconds(waitTime - duration);
					
					// Idleモーションに戻す
					model.PlayMotion(_characterIdleMotionDic[GetCharacterIndex(modelIndex)], 0.5f);
				}
			}

			// Runs even when loading failed or the model is missing, so the caller always gets its
			// input back.
			callback.InvokeSafe();
		}

		private void StopMotionAndTalk(int modelIndex)
		{
			CharacterModelController model = CharacterManager.Instance.GetCharacterModel(modelIndex);
			if(model != null)
			{
				model.StopTalk();

				// Idleモーションに戻す
				model.PlayMotion(_characterIdleMotionDic[GetCharacterIndex(modelIndex)]);
			}

			// The panel being stopped is the one still current before the swap, which is the
			// outgoing character's panel.
			if(_characterInfoObjects[_currentCharacterInfoIndex].IsPlaying)
			{
				_characterInfoObjects[_currentCharacterInfoIndex].StopIntro();
			}
		}

		private int GetCharacterIndex(int modelIndex)
		{
			// Reverse lookup from model index to list position; returns -1 if no character uses
			// that model index.
			return _characterInfoList.FindIndex(info => _characterModelIndexDic[info.characterId] == modelIndex);
		}
		
		#endregion

		private void StartArrowAnimation()
		{
			_arrowSeq = DalnomexCommonAnimation.ArrowAnim(_leftArrow[0].transform, _rightArrow[0].transform, -1);
			_arrowSeq.Play();
		}
	}
}
