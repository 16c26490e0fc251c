/*
 * Plays the gacha draw animation, then steps the player through each drawn card by tap before
 * switching to the result display. On enable it orders the drawn cards, loads effects and models,
 * starts the opening effects and sound, and queues pre-downloads of the assets the reveal needs. A
 * timed coroutine ends the opening, and from then on each tap advances a small state machine over
 * ViewType. Touch input stays off until a fade finishes. Coroutines started from
 * OnHomeEnableComplete are tracked so that disabling the display can stop them.
 */
using Network;
using Home.Gacha;
using Loading;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;

namespace Home.GachaAnimation
{
	public class GachaAnimationDisplay : HomeDisplayBase
	{
		// ガチャ演出の尺
		private const float SINGLE_ANIMATION_TIME = 6.0f;
		private const float TEN_ANIMATION_TIME = 7.5f;

		// PU演出での時間
		private const float SPECIAL_SINGLE_ANIMATION_TIME = 5.0f;

		// whiteout関連
		private const float WHITEOUT_EFFECT_TIME = 0.5f;
		/// <summary>
		/// Whiteout starts this long before the single draw ends: 6.0 - 0.5 = 5.5 s for a normal
		/// draw, 5.0 - 3.5 = 1.5 s for a special one.
		/// </summary>
		private const float SPECIAL_WHITEOUT_EFFECT_TIME = 3.5f;

		/// <summary>
		/// レアリティが高いカードは特別な演出を行う
		/// </summary>
		public const int HIGH_RARITY = 4;

		/// <summary>
		/// Per card, the flow goes ANIMATION or CARD, then CHARACTER_UP for high rarity only, then
		/// CHARACTER_MODEL, then CARD.
		/// </summary>
		private enum ViewType
		{
			ANIMATION,			// 演出中
			CHARACTER_UP,		// キャラクターUp
			CHARACTER_MODEL,	// キャラクターモデル
			CARD				// カード
		};

		// Inspector property
		[SerializeField]
		private UIEventListener _touchArea;
		[SerializeField]
		private GachaAnimaitonModelController _modelController;
		[SerializeField]
		private GachaAnimationEffectController _effectController;
		[SerializeField]
		private GachaAnimationUIController _uiController;
		[SerializeField]
		private GameObject _collider;

		// プロパティ
		public UserGachaResultInfo resultInfo { get; private set; }
		public List<CardInfo> cardInfos{ get; private set; }

		// フィールド
		private ViewType _currentViewType;
		/// <summary>
		/// Index into cardInfos of the card being revealed; it is advanced only when leaving CARD.
		/// </summary>
		private int _resultViewCount;

		/// <summary>
		/// Set true only by a fade's endAction, so taps are ignored while a fade or load is in
		/// progress.
		/// </summary>
		private bool _enableTouchScreen;

		/// <summary>
		/// Makes IsDisplayActive false, so pending timers and the model callback in _LoadResult
		/// stop acting after a skip.
		/// </summary>
		private bool _clickedSkipButton;

		private List<Coroutine> _coroutineList;



		/// <summary>
		/// GachaAnimationで演出を行う総時間を取得する
		/// </summary>
		/// <returns>演出時間</returns>
		/// <param name="gachaCount">ガチャで入手するカードの総数</param>
		private float _GetMultipleAnimationTime(int gachaCount)
		{
			float time;
			// The opening grows longer with the card count, for example 5 cards gives 6.075 s.
			// Counts outside 2 to 10, including 0 and anything above 10, fall back to 1.0 s.
			switch (gachaCount) {
				case 2:
					time = 4.500f;
					break;
				case 3:
					time = 5.175f;
					break;
				case 4:
					time = 5.625f;
					break;
				case 5:
					time = 6.075f;
					break;
				case 6:
					time = 6.4500003f;
					break;
				case 7:
					time = 6.6749997f;
					break;
				case 8:
					time = 6.900f;
					break;
				case 9:
					time = 7.050f;
					break;
				case 10:
					time = TEN_ANIMATION_TIME;
					break;
				default:
					time = 1.0f;
					break;
			}
			return time;
		}





		//=========================================================================
		// HomeDisplayBase
		//=========================================================================

        public override void OnStart()
		{
			RegisterScene(HomeSceneManager.DisplayState.GACHA_ANIMATION);
			SetActive(false);

			_touchArea.onClick = _TouchScreen;
		}

		protected override IEnumerator OnHomeEnableStartCoroutine()
		{
			_enableTouchScreen = false;
			_InitDisplayParam();
			cardInfos = new List<CardInfo>();

			// レアカードは演出の終盤で服を切り替えたいので
			// 最後に持ってくる
			List<CardInfo> bonus = new List<CardInfo>();
			// Cards with no master info are dropped, so cardInfos can be shorter than
			// resultInfo.cards. Regular cards are shuffled and bonus cards appended in their
			// original order: 9 regular plus 1 bonus gives 9 shuffled cards, with the bonus at
			// index 9.
			foreach (UserGachaResultCardsInfo card in resultInfo.cards) {
				CardInfo info = DalnomexDataManager.GetMaster().GetCardInfo(card.cardId);
				if (info != null) {
					if (!card.isBonus) {
						cardInfos.Add(info);
					} else {
						bonus.Add(info);
					}
				}
			}
			TalsaRa.Utility.Shuffle(cardInfos);
			cardInfos.AddRange(bonus);

			_currentViewType = ViewType.ANIMATION;
			_resultViewCount = 0;
			_clickedSkipButton = false;

			// 画面のビュー準備
			yield return StartCoroutine(_effectController.LoadEffects());
			yield return StartCoroutine(_modelController.SetUp());
			yield return StartCoroutine(_effectController.WaitLoading());

			// ここからゲーム演出

			// エフェクト再生
			_effectController.PlayFogEffect(!IsSingleGacha());
			// A multi draw plays the dalnomex effect with GACHA10, a normal single draw plays
			// GACHA01, and a special single draw plays no sound here.
			if (!IsSingleGacha())
			{
				_effectController.PlayDalnomexEffect(_modelController.GetDalnomexModel());
				SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.GACHA10);
			}
			else if (!_modelController.IsSpecial())
			{
				// PUの場合は別途SE再生あり
				SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.GACHA01);
			}

			// UIの初期化
			manager.backgroundController.SetTransparent(false);
			_uiController.Setup();

			// Asset loading stays disabled during the animation; _LoadResult turns it back on only
			// for a multi draw with downloads still pending.
			AssetLoadingManager.isEnable = false;

			// 以後非同期処理
			_PreDownload();
		}

		protected override void OnHomeEnableComplete()
		{
			// The list is created here and then iterated and cleared by OnHomeDisableComplete.
			_coroutineList = new List<Coroutine>();
			_coroutineList.Add(StartCoroutine(_StandByStopAnimation()));
			manager.missionHelper.ShowCompleteNotification();
			_collider.SetActive(false);
		}

		protected override void OnHomeDisableComplete()
		{
			_modelController.Reset();
			_effectController.Reset();
			_uiController.Reset();
			manager.backgroundController.SetTransparent(true);
			
			//ガチャ演出用の一時停止処理
			foreach (Coroutine c in _coroutineList) {
				// Null entries are skipped before stopping.
				if (c != null) {
					StopCoroutine(c);
				}
			}
			_coroutineList.Clear();
		}

		private void _InitDisplayParam()
		{
			// Without the expected parameter type, the error is logged and the game returns to
			// title, leaving resultInfo unset.
			GachaResultDisplayParameter param = Parameter.parameter as GachaResultDisplayParameter;
			if (param == null)
			{
				Debug.LogError("GachaResultData missing.");
				DalnomexErrorUtility.ReturnToTitleScene(null);
				return;
			}

			resultInfo = param.GachaResultInfo;
		}

		// 次の画面に切り替える
		public void ChangeDisplay()
		{
			SoundManager.StopSE();
			// The same result data is passed on to the result display.
			var nextParam = new GachaResultDisplayParameter(resultInfo);
			manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.GACHA_RESULT, nextParam);
		}

		// 画面をタッチした
		private void _TouchScreen(GameObject obj)
		{
			if (_enableTouchScreen)
			{
				_ChangeView();
			}
		}

		/// <summary>
		/// スキップボタンを押す
		/// </summary>
		public void ClickSkipButton()
		{
			// The flag is set before switching, so IsDisplayActive already returns false for any
			// coroutine still running.
			_clickedSkipButton = true;
			ChangeDisplay();
		}

		// 画面を次の表示に切り替える
		private void _ChangeView()
		{
			// The state is captured before any branch changes _currentViewType, so exactly one of
			// the branches below runs per tap.
			var state = _currentViewType;

			switch(state)
			{
				case ViewType.CARD:
					// Leaving a card moves to the next one. With 10 cards, tapping the 10th makes
					// the count 10, which is not less than 10, so the result display opens.
					_resultViewCount++;
					if (_resultViewCount >= cardInfos.Count)
					{
						ChangeDisplay();
						return;
					}
					break;
			}

			// 次のカードの情報を取得する
			CardInfo card = DalnomexDataManager.GetMaster().GetCardInfo(cardInfos[_resultViewCount].cardId);
			// A card counts as high rarity when its rarity is HIGH_RARITY (4) or higher.
			bool isHighRarity = card.rarity >= HIGH_RARITY;

			// ロードは演出途中の段階で外部から流し込んでいる
			// ViewStateの流れにそって変化させていく
			if ((state == ViewType.ANIMATION || state == ViewType.CARD) && _resultViewCount < cardInfos.Count) {
				StartCoroutine(_LoadResult());
				
				
				if (isHighRarity)
				{
					_currentViewType = ViewType.CHARACTER_UP;
				}
				else
				{
					_currentViewType = ViewType.CHARACTER_MODEL;
				}
			}
			if (state == ViewType.CHARACTER_UP) {
				// UR演出だったらキャラクター表示を行う
				_modelController.PlayAfterCharacterMotion();
				_currentViewType = ViewType.CHARACTER_MODEL;
			}
			if (state == ViewType.CHARACTER_MODEL) {
				// キャラクターUIを表示する
				_uiController.StartCardAnimation(isHighRarity);
				_effectController.PlayCardImpact(_uiController.GetCardSpineObject());
				_currentViewType = ViewType.CARD;
			}
		}

		// 時間で演出止め
		IEnumerator _StandByStopAnimation()
		{
			// A single draw also schedules the whiteout and waits 5.0 s (special) or 6.0 s. A
			// multi draw waits the count-based time.
			if (IsSingleGacha()) {
				_coroutineList.Add(StartCoroutine(_StandByWhiteOutEffect()));
				// 単発
				if (_modelController.IsSpecial()) {
					yield return new WaitForSeconds(SPECIAL_SINGLE_ANIMATION_TIME);
				} else {
					yield return new WaitForSeconds(SINGLE_ANIMATION_TIME);
				}
			} else {
				// 複数
				yield return new WaitForSeconds(_GetMultipleAnimationTime(cardInfos.Count));
			}

			// アニメーション途中でスキップされたら何もしない
			if (_currentViewType != ViewType.ANIMATION || !IsDisplayActive()) {
				// An earlier tap or skip already left the opening, so the timer does nothing.
				yield break;
			}

			// 演出を止める
			_ChangeView();
		}


		// ホワイトアウト表示と同時にSE再生
		IEnumerator _StandByWhiteOutEffect()
		{
			if (_modelController.IsSpecial()) {
				yield return new WaitForSeconds(SPECIAL_SINGLE_ANIMATION_TIME - SPECIAL_WHITEOUT_EFFECT_TIME);
			} else {
				yield return new WaitForSeconds(SINGLE_ANIMATION_TIME - WHITEOUT_EFFECT_TIME);
			}
			
			// アニメーション途中でスキップされたら何もしない
			if (_currentViewType != ViewType.ANIMATION || !IsDisplayActive()) {
				yield break;
			}

			// エフェクトを切り替える
			_effectController.StickWhiteOutEffect();
			if (IsSingleGacha()) {
				SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.GACHA05);
			}
		}

		// 結果画面表示に切り替わるときの共通処理を行う
		IEnumerator _LoadResult()
		{
			// The collider is enabled for the fade and disabled again in endAction.
			_collider.SetActive(true);

			// まず画面真っ白フェードを開始する
			CommonFadePanel fade = null;
			bool fadeEnd = false;
			fade = CommonFadePanel.Create(ScreenManager.GetUIRootObject(), 3500, 0.3f, 0.3f);
			// Holds the fade at its covered point until the end of this coroutine releases it.
			fade.fadeWait = true; // fade完了までendにいかないように
			if (IsSingleGacha())
			{
				// A single draw fades through white and a multi draw through black.
				fade.panelColor = Color.white;
			}
			else
			{
				fade.panelColor = Color.black;
			}

			fade.divideAction = () =>
			{
				fadeEnd = true;
			};
			fade.endAction = () =>
			{
				_collider.SetActive(false);
				_enableTouchScreen = true;
			};

			_collider.SetActive(true);

			// Content is swapped only after divideAction has run.
			yield return new WaitUntil(() => fadeEnd);

			// ローディングの副作用としてEffectを削除してしまう
			_effectController.StopEffects();

			// 次の情報をロード
			// 終わったらFadeをもどしてResultDisplayにもっていく

			// Fadeの裏で次の情報を入れ替える
			if (manager.currentState != HomeSceneManager.DisplayState.GACHA_ANIMATION) {
				yield break;
			}

			// 複数回の場合は異なる場合モデルごと全部ストップ&ローディング
			int taskCount = Evvivia.EvviviaManager.DownloadExecutor.ExecutingCount + Evvivia.EvviviaManager.DownloadExecutor.QueuedCount;	// ダウンロードタスク残数
			// The loading spine is shown only for multi draws while downloads are still executing
			// or queued.
			if (!IsSingleGacha() && taskCount > 0) {
				_uiController.StartLoadingSpine();
				AssetLoadingManager.isEnable = true;
			}

			_uiController.Reset();
			// Copied because _resultViewCount can advance before the callback runs, so the
			// callback keeps the card it was loaded for.
			int cardIndex = _resultViewCount; // 現在の対象cardIndexをskipしないようにコピー
			yield return StartCoroutine(_uiController.LoadCardImage(cardInfos[_resultViewCount].cardId));
			yield return StartCoroutine(_modelController.ChangeChracterModelView(_resultViewCount, () => {
				// 非アクティブになっていたらスルー
				if (!IsDisplayActive()) {
					if (fade != null) {
						fade.Play();
					}
					return;
				}

				// 終わったらFadeをもどす
				// 結果に応じたエフェクトを表示する
				bool isHighRarity = cardInfos[cardIndex].rarity >= HIGH_RARITY;
				_uiController.StartStarSpine(cardInfos[cardIndex].rarity);
				_effectController.PlayImpactEffect(_modelController.GetCharacterModel());
				_effectController.PlayFogEffect(false);
				_effectController.PlayCharacterLight(isHighRarity, _modelController.GetCharacterModel());

				// エフェクトが中断されれば演出がストップできるので
				// RarityがHighの場合はイベントエフェクト終了後に次を出力する
				if (isHighRarity) {
					// For high rarity the state is set to CHARACTER_UP again here, once the
					// effects have started, so the next tap plays the character motion first.
					_currentViewType = ViewType.CHARACTER_UP;
				}
			}));

			// Releasing fadeWait lets the fade complete, and its endAction then re-enables touch.
			_uiController.HideLoadingSpine();
			AssetLoadingManager.isEnable = false;

			if (fade != null) {
				fade.fadeWait = false;
			}
		}


		// 次に使用するであろう表示で使う素材をダウンロードする
		public void _PreDownload()
		{
			// A HashSet so that assets shared by several cards, such as the same rare motion, are
			// requested only once.
			var list = new HashSet<string>();
			list.Add(DalnomexResourceDefine.Motion.GAHCA_ANIME_DALNOMEX_END_IN);
			list.Add(DalnomexResourceDefine.Motion.GAHCA_ANIME_DALNOMEX_END_LP);

			foreach (CardInfo card in cardInfos) {
				Network.CharacterInfo character = DalnomexDataManager.GetMaster().GetCharacterInfo(card.characterId);

				// ドレスのロードを行う
				var prefabNames = new Dictionary<GameEnum.DressType, string>();
				// Fills prefabNames with the dress prefabs for this card.
				_modelController.AddDresses(prefabNames, card, character);
				foreach (KeyValuePair<GameEnum.DressType, string> value in prefabNames) {
					list.Add(value.Value);
				}
				
				// 演出の中で使用するアセットを洗い出してリストにいれる
				if (card.rarity >= HIGH_RARITY) {
					list.Add(DalnomexResourceDefine.Motion.GAHCA_ANIME_RARE);
				}

				string motion = DalnomexResourceDefine.Motion.GetDressingMotion(card.characterId, GameEnum.DressReactionType.LOVE);
				list.Add(motion);

				// キャラクターボイスのロードを行います
				string charaVoice = DalnomexResourceDefine.Voice.GetGachaAnimationCharacter(card.characterId);
				list.Add(charaVoice);

				// last view 
				list.Add(DalnomexResourceDefine.Image.GetCardFull(card.cardId));
			}

            foreach (var item in list)
            {
                // Null or empty asset names are not requested.
                if (!string.IsNullOrEmpty(item))
					MonoBehaviourExtendSingleton<Network.EvviviaConnectionManager>.Instance.PreDownloadAssetbundle(item);
            }
		}

		// 単発かどうか
		public bool IsSingleGacha()
		{
			// Counts the filtered cards, so a draw whose other cards had no master info is treated
			// as single.
			return (cardInfos.Count == 1);
		}

		public bool IsDisplayActive()
		{
			// Requires both that this display is current and that skip was not pressed.
			return ((manager.currentState == HomeSceneManager.DisplayState.GACHA_ANIMATION) && (!_clickedSkipButton));
		}

		public bool IsResultView()
		{
			// Returns true once the opening animation has been left for any reveal state.
			if (_currentViewType == ViewType.ANIMATION) {
				return false;
			}
			return true;
		}
	}
}
