/*
 * Runs the deck-choosing step of quest selection. It shows one deck at a time in one of two
 * QuestDeckModule views and slides between decks on flick. It also shows the stage name and the
 * recommended attribute/weapon balloon, then passes the chosen deck on to questSelectDisplay.
 * SetupStart loads the user decks, picks a deck and fills the visible module and the stage.
 * SetupComplete reveals the panel and enables flick or the tutorial, and EndTaskStart undoes both
 * and saves the deck. The busy flag keeps slides and taps from overlapping, and the two modules
 * swap roles after every slide.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Network;
using GameEnum;
using TalsaRa;
using DG.Tweening;

namespace Home.Quest
{
public class QuestDeckContent : QuestSelectContentBase {

	/// <summary>
	/// Reference height that Start scales the UI against; a 2276-pixel-tall screen gives a scale of
	/// 2276 / 1138 = 2.
	/// </summary>
	const float BASE_UI_HEIGHT = 1138f;
	[SerializeField] List<QuestDeckModule> deckModules;
	[SerializeField] UILabel teamNumLabel;
	[SerializeField] DalnomexButtonBase deckButton;
	[SerializeField] DalnomexButtonBase executeButton;
	[SerializeField] UISprite stageBase;
	[SerializeField] UILabel stageName;
	[SerializeField] UISprite stageAttribute;
	[SerializeField] UIWidget fixUI;
	[SerializeField] DalnomexButtonBase rightFlickButton;
	[SerializeField] DalnomexButtonBase leftFlickButton;
	[SerializeField] List<UIWidget> baseSprites;

	// おすすめ要素
	[SerializeField] UIWidget recommendBalloon;
	[SerializeField] UIWidget recommendAttrContainer;
	[SerializeField] UISprite recommendAttrIcon;
	[SerializeField] UILabel recommendAttrLabel;
	[SerializeField] UIWidget recommendWeaponContainer;
	[SerializeField] List<UISprite> recommendWeaponIcon;
	[SerializeField] UILabel recommendWeaponLabel;

	[SerializeField] UILabel execBtnLabel;

	// デッキ番号
	[SerializeField] DalnomexUICarousel _caroucel;

	// ユーザーデッキ情報
	UserAllDecksInfo userDecks;
	// 現在表示しているデッキタイプ
	DeckType currentDeckType;

	/// <summary>
	/// Looping tweens built in SetupStage and killed in EndTaskStart; either stays null when there
	/// is nothing to animate.
	/// </summary>
	Sequence attrSeq;
	Sequence recommendSeq;

	// デッキ変更のコルーチン
	Coroutine changeDeckCoroutine;

	/// <summary>表示フラグ</summary>
	public bool busy { get; private set; }

	/// <summary>
	/// currentModule is the visible deck, and subModule is the off-screen view the next deck is
	/// built into; ChangeDeck swaps them after each slide.
	/// </summary>
	QuestDeckModule currentModule;
	QuestDeckModule subModule;
	// サポーター枠にどういう状態で渡すかは、この情報に依る
	public override SelectState selectState { get { return SelectState.DECK; } }
	/// <summary>
	/// Support container of the visible module, which OnTapExecute passes to SelectDeck; null if no
	/// module is set.
	/// </summary>
	public QuestDeckMemberModule suppoterInfoCell {
		get {
			if (currentModule != null) {
				return currentModule.GetSupportContainer();
			}
			return null;
		}
	}

	/// <summary>
	/// Copied from the stage mode in SetupStage; it picks both the execute button text and which
	/// questSelectDisplay call OnTapExecute makes.
	/// </summary>
	bool isNoSupprtStage;

	/// <summary>
	/// Needs at least two entries in deckModules; entry 0 starts as the visible module.
	/// </summary>
	public void Awake() {
		currentModule = deckModules[0];
		subModule = deckModules[1];
	}

	void Start() {
		// スタートで全体の縮尺を設定する
		Vector2 screenSize = TalsaRa.ScreenManager.ScreenSize;
		// Both the fixed UI and the two deck modules share one uniform scale taken from screen
		// height.
		float scaleRate = screenSize.y / BASE_UI_HEIGHT;
		var scale = new Vector3(scaleRate, scaleRate, 1f);
		fixUI.transform.localScale = scale;
		deckModules[0].transform.localScale = deckModules[1].transform.localScale = scale;
		// 隙間埋めに使うUISpriteの幅を縮尺に合わせて調整する
		int width = Mathf.FloorToInt(TalsaRa.ScreenManager.ScreenSize.x / scaleRate);
		baseSprites.ForEach(ui => ui.width = width);

		rightFlickButton.onClick = () => OnFlick(TalsaRa.InputManager.Direction.RIGHT);
		leftFlickButton.onClick = () => OnFlick(TalsaRa.InputManager.Direction.LEFT);
		executeButton.onClick = OnTapExecute;
		deckButton.onClick = OnTapDeck;

		SetBusy(false);
	}

	/// <summary>
	/// The panel is enabled but transparent and busy until SetupComplete sets alpha to 1 and clears
	/// busy.
	/// </summary>
	public override IEnumerator SetupStart() {
		panel.enabled = true;
		panel.alpha = 0;
		SetBusy(true);
		changeDeckCoroutine = null;

		// The carousel starts at index 0; SetupDeck then moves it to the chosen deck.
		_caroucel.Init(DalnomexDataManager.GetUser ().GetUserDecks().userDecks.Count,0);
		userDecks = DalnomexDataManager.GetUser ().GetUserDecks ();
		DeckType currentQuest = DalnomexDataManager.CurrentUserDeck;
		// A deck already chosen in this selection wins; otherwise the deck last saved by
		// EndTaskStart is used.
		currentDeckType = questSelectDisplay.selectedData.selectDeck.GetValueOrDefault (currentQuest);
		SetupDeck (userDecks.userDecks[currentDeckType], currentModule);
		StageInfo stage = DalnomexDataManager.GetMaster().GetStageInfo(questSelectDisplay.selectedData.stageId);
		SetupStage(stage);
		currentModule.transform.localPosition = Vector3.zero;
		// The spare module is parked one screen width to the right until a flick needs it.
		subModule.transform.localPosition = new Vector3(ScreenManager.ScreenSize.x, 0, 0);

		yield break;
	}

	void SetupStage(StageInfo stage) {
		// Both the attribute icon animation and the wider name padding depend on the stage having
		// any attributes.
		bool isHaveAttr = stage.attributes != null && stage.attributes.Count > 0;
		if (isHaveAttr) {
			// 属性アイコンのアニメーションを作成
			attrSeq = QuestHelper.CreateAttrIconAnimation(stageAttribute, stage.attributes);
		}

		stageName.text = stage.name;
		stageName.MakePixelPerfect();
		// ウィジェット範囲設定
		stageName.width = Mathf.CeilToInt(stageName.printedSize.x);
		// 背景の画像が長さが変わると、サイズがおかしくなるので、適当に補正かける
		stageName.width += isHaveAttr ? 70 : 10;

		// A recommended attribute is only worked out when the stage has exactly one attribute; it
		// is the one GetAttributeByCompatibility returns for GOOD.
		Attribute? attr = null;
		// 属性情報、武器種情報取得
		if (stage.attributes?.Count == 1) {
			// 属性が一個だけだったら属性アイコンを表示する
			attr = GameDefine.GetAttributeByCompatibility(stage.attributes[0], Compatibility.GOOD, true);
		}
		// The balloon is shown only when there is something to recommend.
		if (attr.HasValue || stage.weaponTypes.Count > 0) {
			// 属性もしくは武器種どちらかが存在していた場合のみ、アニメーションを開始する。
			recommendSeq = CreateRecommendIconAnimation(attr, stage.weaponTypes);
			recommendBalloon.gameObject.SetActive(true);
		} else {
			recommendBalloon.gameObject.SetActive(false);
		}

		isNoSupprtStage = stage.mode.isNoSupport;
		if (stage.mode.isNoSupport) {
			execBtnLabel.text = Localize.Get("home.quest_deck.no_support.btn");
		} else {
			execBtnLabel.text = Localize.Get("home.quest.deck.to_supporter");
		}
	}

	/// <summary>
	/// Fills the balloon's attribute and weapon parts and sizes it for one or two weapon icons. It
	/// shows the attribute first when there is one, else the weapons. It returns a looping
	/// cross-fade only when both an attribute and weapons exist, and null otherwise.
	/// </summary>
	Sequence CreateRecommendIconAnimation(Attribute? attr, List<WeaponType> weapons) {
		Sequence seq = null;
		bool isHaveTwoWeapon = false;

		if (attr.HasValue) {
			Attribute attribute = attr.Value;
			recommendAttrIcon.spriteName = attribute.GetSmallIconName(false);
			recommendAttrLabel.text = Localize.Get("home.quest.deck.recommend_attribute." + attribute.ToString().ToLower());
			DalnomexLabelColor.UpdateLabelColor(recommendAttrLabel, attribute.ConvertLabelColor(), false);
		}

		// Only the first two weapon types are shown.
		if (weapons != null && recommendWeaponIcon.Count > 0 && weapons.Count > 0) {
			recommendWeaponIcon[0].spriteName = weapons[0].GetIconNameS();
			if (recommendWeaponIcon.Count > 1 && weapons.Count > 1) {
				recommendWeaponIcon[1].spriteName = weapons[1].GetIconNameS();
				recommendWeaponIcon[1].gameObject.SetActive(true);
				isHaveTwoWeapon = true;
			} else {
				recommendWeaponIcon[1].gameObject.SetActive(false);
			}
		}

		// A second weapon icon widens the balloon: the container's right edge moves out to 44 and
		// the balloon's left edge to -27, instead of -11 and -7.
		if (isHaveTwoWeapon) {
			recommendWeaponContainer.rightAnchor.absolute = 44;
			recommendBalloon.leftAnchor.absolute = -27;
		} else {
			recommendWeaponContainer.rightAnchor.absolute = -11;
			recommendBalloon.leftAnchor.absolute = -7;
		}

		if (attr.HasValue) {
			recommendAttrContainer.alpha = 1;
			recommendWeaponContainer.alpha = 0;
		} else {
			recommendAttrContainer.alpha = 0;
			recommendWeaponContainer.alpha = 1;
		}

		// One loop lasts 4.8 seconds: 2 s on the attribute, 0.2 s fade out, 0.2 s weapons fade in,
		// 2 s hold, then the same fades back. SetLoops(-1) repeats it until it is killed.
		if (attr.HasValue && weapons != null && weapons.Count > 0) {
			seq = DOTween.Sequence();
			seq.AppendInterval(2);
			seq.Append(DOTween.To(()=> recommendAttrContainer.alpha,(a)=> recommendAttrContainer.alpha = a,0,0.2f));
			seq.Append(DOTween.To(()=>recommendWeaponContainer.alpha,(a)=>recommendWeaponContainer.alpha = a,1,0.2f));
			seq.AppendInterval(2);
			seq.Append(DOTween.To(()=>recommendWeaponContainer.alpha,(a)=>recommendWeaponContainer.alpha = a,0,0.2f));
			seq.Append(DOTween.To(()=>recommendAttrContainer.alpha,(a)=>recommendAttrContainer.alpha = a,1,0.2f));
			seq.SetLoops(-1);
			seq.Play();
		}

		return seq;
	}

	public override void SetupComplete() {
		panel.alpha = 1f;
		SetBusy (false);

		// Flick is registered only when the tutorial is cleared; EndTaskStart checks the same flag
		// to remove it, so the two must stay matched.
		if (!DalnomexDataManager.GetUser().tutorial.isCleared) {
			PlayMainTutorial();
		} else {
			// フリック操作登録
			InputManager.Instance.FlickCallback += OnFlick;
		}

		currentModule.StartParameterAnimation ();
	}

	/// <summary>
	/// Stops any slide still in progress, drops the deck data, and ends tutorial or flick input. It
	/// also kills every animation and saves the deck being viewed, which SetupStart uses as the
	/// default next time.
	/// </summary>
	public override void EndTaskStart() {
		if (changeDeckCoroutine != null) {
			StopCoroutine(changeDeckCoroutine);
		}
		userDecks = null;

		if (!DalnomexDataManager.GetUser().tutorial.isCleared) {
			TutorialController.HideController();
		} else {
			// フリック操作解除
			InputManager.Instance.FlickCallback -= OnFlick;
		}

		currentModule.StopParameterAnimation();
		subModule.StopParameterAnimation();

		if (attrSeq != null) {
			attrSeq.Kill(false);
		}
		if(recommendSeq != null) {
			recommendSeq.Kill(false);
		}

		// 最終的に見てたデッキを覚えておく
		DalnomexDataManager.CurrentUserDeck = currentDeckType;
	}

	/// <summary>フリック処理で扱うカードケースの操作を行なう</summary>
	public void OnFlick(TalsaRa.InputManager.Direction direction) {
		// Flicks are ignored while busy or when the direction has any vertical bit set.
		if (busy || (direction & TalsaRa.InputManager.Direction.VERTICAL) != 0) return;
		bool isRight = direction == TalsaRa.InputManager.Direction.RIGHT;
		var index = currentDeckType;
		// A right flick steps to the previous deck type and a left flick to the next, bounded by
		// userDecks.maxDeckType.
		if (isRight) {
			index = global::Utility.PrevEnumValue(currentDeckType, userDecks.maxDeckType);
		} else {
			index = global::Utility.NextEnumValue(currentDeckType, userDecks.maxDeckType);
		}
		TalsaRa.SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.SWIPE);
		
		// The handle is kept so EndTaskStart can stop a slide midway.
		changeDeckCoroutine = StartCoroutine(ChangeDeck(index, isRight));
	}

	/// <summary>次のデッキに移行する</summary>
	IEnumerator ChangeDeck(GameEnum.DeckType nextDeck, bool flip) {
		// Checked again here because a second flick can start a coroutine before the first one
		// sets busy.
		if (busy) yield break;

		SetBusy(true);

		// アビリティアニメーションを止める
		currentModule.StopParameterAnimation();

		// スライド処理
		float pos = flip ? ScreenManager.ScreenSize.x * -1 : ScreenManager.ScreenSize.x;
		// Has to be set before SetupDeck, which reads currentDeckType for the label, the carousel
		// and the saved selection.
		currentDeckType = nextDeck;
		// ここで値を変更するとtutorialと処理がバッティングして、おかしな挙動になるので、Modulに値をセットするだけにする
		SetupDeck(userDecks.userDecks[nextDeck], subModule);
		subModule.transform.localPosition = UnityEngine.Vector3.zero;
		// カード移動アニメーション
		DalnomexCommonAnimation.CommonTransition.SpecifiedSlideOut(currentModule.widget, new UnityEngine.Vector3(-pos, 0, 0)).Play();
		// Only the slide-in is awaited; the slide-out runs at the same time.
		yield return DalnomexCommonAnimation.CommonTransition.SpecifiedSlideIn(subModule.widget, new UnityEngine.Vector3(pos, subModule.transform.localPosition.y, 0)).Play().WaitForCompletion();

		// アビリティアニメーションをスタートする
		subModule.StartParameterAnimation();

		var tmp = currentModule;
		currentModule = subModule;
		subModule = tmp;

		// 非表示カード郡の位置を元通りに
		subModule.transform.localPosition = new Vector3(ScreenManager.ScreenSize.x * -1, 0);
		SetBusy(false);
	}

	/// <summary>デッキ情報のセットアップ</summary>
	void SetupDeck(UserDeckInfo deck, QuestDeckModule target) {
		// The label and carousel use currentDeckType, not the deck argument, so callers set it
		// first. Deck type value 0 shows as team 1.
		int index = (int)currentDeckType;
		// デッキ番号
		teamNumLabel.text = Localize.Get("home.quest_deck.team_num", index + 1);
		_caroucel.MoveIndex (index);

		target.Setup(deck.GetCardParameters());

		// デッキを更新
		questSelectDisplay.selectedData.selectDeck = currentDeckType;
	}

	/// <summary>表示フラグの更新</summary>
	void SetBusy(bool busy) {
		this.busy = busy;
		// Only the deck and execute buttons lose their colliders; flicks are blocked by the busy
		// check in OnFlick instead.
		deckButton.enabledCollider = executeButton.enabledCollider = !busy;
	}

	void OnTapExecute() {
		if (busy) return;
		if (isNoSupprtStage) {
			// サポーター設定を行わない
			questSelectDisplay.SelectNoSupportDeck(currentDeckType);
		} else {
			questSelectDisplay.SelectDeck(currentDeckType, suppoterInfoCell);
		}
	}

	void OnTapDeck() {
		questSelectDisplay.SelectDeckChange();
	}

	public void ResetSuppoterPosition() {
		currentModule.ResetSuppoterPosition();
		subModule.ResetSuppoterPosition();
	}

	public UnityEngine.Vector3 GetSubButtonPosition() {
		return deckButton.transform.localPosition;
	}

	/// <summary>
	/// Shows text 2 above the execute button, then text 3 280 units higher, with a down arrow over
	/// the button. At the same time it lights up the deck widget across the screen width plus 30.
	/// The coroutine itself ends after one frame.
	/// </summary>
	protected override IEnumerator PlayMainTutorialCoroutine() {
		Vector3 pos = executeButton.transform.localPosition;
		TutorialController.OpenController(() => {
			TutorialController.OpenSpeak(Localize.Get("tutorial.dalnomex.text.2"), pos.y, () => {
				TutorialController.OpenSpeak(Localize.Get("tutorial.dalnomex.text.3"), pos.y + 280, null, null);
				TutorialController.OpenHighlight(executeButton.widget.width, executeButton.widget.height, new UnityEngine.Vector3(pos.x - 2, pos.y + 4, pos.z), TutorialHighlight.ArrowType.LARGE, TutorialHighlight.ArrowDirection.DOWN);
				TutorialController.SetActiveHighlightOutsideCollider(true);
			}, null);
			TutorialController.OpenHighlight((int)ScreenManager.ScreenSize.x + 30, _tutorialDeckWidget.height, _tutorialDeckWidget.transform.localPosition, TutorialHighlight.ArrowType.NONE, TutorialHighlight.ArrowDirection.NONE);
		});
		yield return 0;
	}

	[SerializeField] private UIWidget _tutorialDeckWidget;
}
}
