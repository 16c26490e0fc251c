/*
 * Shows one of the user's decks for the selected stage, lets the player page through the decks,
 * and confirms one. Two DeckModule objects swap roles: currentModule is on screen, and ChangeDeck
 * fills subModule with the next deck, slides it in, swaps the two references and parks the old
 * module off screen. SetupStart reads the decks and the stage, and SetupStage fills in the stage
 * name, the attribute animation and the recommendation balloon. SetupComplete starts the parameter
 * animation and flick input, and EndTaskStart undoes these and kills both sequences. The execute
 * button records whether the supporter cell must go back to the display, and
 * GetContentHideSequence then hands it back.
 */
namespace Home.BattleSetting
{
	using System.Linq;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using TalsaRa;
	using DG.Tweening;
	using GameEnum;
	using Network;


	public class BattleSelectDeck : BattleSettingContentBase
	{
		/// <summary>
		/// OnStart divides the screen height by this to get the UI scale; for example, a height of
		/// 2276 gives a rate of 2.0.
		/// </summary>
		const float BASE_UI_HEIGHT = 1138f; // Anchor基準高さ. イジるとバグるので注意.
		
		[SerializeField]
		protected List<DeckModule> deckModules;
		
		[SerializeField]
		protected UILabel teamNumLabel;

		[SerializeField]
		protected DalnomexButtonBase deckButton;

		[SerializeField]
		protected DalnomexButtonBase executeButton;
		
		[SerializeField]
		protected UILabel executeButtonLabel;

		[SerializeField]
		protected UISprite stageBase;

		[SerializeField]
		protected UILabel stageName;

		[SerializeField]
		protected UISprite stageAttribute;

		[SerializeField]
		protected UIWidget fixUI;

		[SerializeField]
		protected DalnomexButtonBase rightFlickButton;

		[SerializeField]
		protected DalnomexButtonBase leftFlickButton;
		
		[SerializeField]
		protected List<UIWidget> baseSprites;
		
		[SerializeField]
		protected UIWidget recommendBalloon;
		
		[SerializeField]
		protected UIWidget recommendAttrContainer;
		
		[SerializeField]
		protected UISprite recommendAttrIcon;
		
		[SerializeField]
		protected UILabel recommendAttrLabel;
		
		[SerializeField]
		protected UIWidget recommendWeaponContainer;
		
		[SerializeField]
		protected List<UISprite> recommendWeaponIcon;
		
		[SerializeField]
		protected UILabel recommendWeaponLabel;

		[SerializeField]
		protected UISprite supporterIcon;

		[SerializeField]
		protected UISprite supporterNoti;

		[SerializeField]
		protected DalnomexUICarousel _caroucel;

		
		/// <summary>
		/// ユーザーのデッキ情報一覧.
		/// </summary>
		protected UserAllDecksInfo userDecks;
		
		/// <summary>
		/// 現在表示しているデッキ.
		/// </summary>
		protected DeckType currentDeckType;


		/// <summary>
		/// Kept so EndTaskStart can stop a deck slide that is still running.
		/// </summary>
		protected Coroutine changeDeckCoroutine = null;

		/// <summary>
		/// ステージ情報のSequence.属性が表示するかが切り替わるので，破棄用に持っておく.
		/// </summary>
		protected Sequence attrSeq = null;
		
		/// <summary>
		/// ステージ情報のSequence.
		/// </summary>
		protected Sequence recommendSeq = null;


		/// <summary>
		/// OnAwake takes these from deckModules[0] and [1], so deckModules needs at least two
		/// entries; ChangeDeck swaps them after each slide.
		/// </summary>
		protected DeckModule currentModule;
		protected DeckModule subModule;


		/// <summary>
		/// そのステージがサポート枠がNoSupportかどうか. 
		/// NoSupportの装備は，バトルステージ選択で選択済み.
		/// </summary>
		protected bool isNoSupport;
		/// <summary>
		/// Set to !isNoSupport when execute is pressed and cleared in SetupStart;
		/// GetContentHideSequence reads it.
		/// </summary>
		protected bool isChangeSupport;

		/// <summary>
		/// 現在の選択状態を返す.
		/// </summary>
		public override SelectState selectState {
			get { return SelectState.DECK; }
		}

		public override string commonTitle {
			get { return Localize.Get("ui.header_title.tower_deck"); }
		}
		
		public override bool enableCommonMenu {
			get { return false; }
		}
		
		protected override void OnAwake() {
			currentModule  = deckModules[0];
			subModule      = deckModules[1];
		}
		
		protected override void OnStart()
		{
			// Resolutionに従って，ScaleからBaseスプライトの大きさの修正を行う
			Vector2 size = ScreenManager.ScreenSize;
			// The same uniform scale goes to fixUI and to both deck modules, so their layout
			// scales with the screen height.
			float rate   = size.y / BASE_UI_HEIGHT;
			Vector3  vec = new Vector3(rate, rate, 1f);
			fixUI.transform.localScale = vec;
			deckModules[0].transform.localScale = deckModules[1].transform.localScale = vec;

			// Base系はWidgetなので，Widthだけ調整しておく
			int width = Mathf.FloorToInt(ScreenManager.ScreenSize.x / rate);
			baseSprites.ForEach(ui =>
			{
				ui.width = width;
			});
			
			// 右側スワイプになる左スワイプボタン
			if(rightFlickButton != null)
			{
				// The right button sends LEFT, which OnFlick treats as not flipped, so it moves to
				// the next deck.
				rightFlickButton.onClick = () => { OnFlick(InputManager.Direction.LEFT); };
			}

			// 左側スワイプになる右スワイプボタン
			if(leftFlickButton != null)
			{
				leftFlickButton.onClick = () => { OnFlick(InputManager.Direction.RIGHT); };
			}

			// ボタンにメソッド登録 
			if(executeButton != null)
			{
				executeButton.onClick = OnClickExecuteButton;
			}

			if (deckButton != null)
			{
				deckButton.onClick = OnClickDeckEditButton;
			}

		}

		public override IEnumerator SetupStart()
		{
			SetBusy(true);

			changeDeckCoroutine = null;
			ResetSuppoterPosition();
			isChangeSupport = false;
			// The carousel starts at index 0 with one slot per deck; SetupDeck then moves it to
			// the current deck.
			_caroucel.Init(DalnomexDataManager.GetUser().GetUserDecks().userDecks.Count, 0);
			// ユーザーのデッキ情報を取得
			this.userDecks = DalnomexDataManager.GetUser().GetUserDecks();
			// If no deck was selected yet, this is the default DeckType value.
			this.currentDeckType = battleSettingDisplay.selectedUserDeck.GetValueOrDefault();

			// 現在のデッキを表示
			SetupDeck(this.userDecks.userDecks[currentDeckType], currentModule);

			// ステージ情報取得
			Network.StageInfo stage = DalnomexDataManager.GetMaster().GetStageInfo(battleSettingDisplay.selectedStageId);

			// If the stage is missing, setup stops before the stage UI and module positions are
			// set; SetupComplete still clears busy.
			if (stage == null)
			{
				Debug.LogWarning("StageMaster not found.");
				yield break;
			}
			
			// ステージ情報から属性、武器系推奨、ステージHPのUI調整を行う
			SetupStage(stage);

			stageName.text = stage.name;

			// ModuleをScreen外に移動.
			this.currentModule.transform.localPosition = Vector3.zero;
			// The visible module sits at the origin, and the spare waits one screen width to the
			// right.
			this.subModule.transform.localPosition     = new Vector3(ScreenManager.ScreenSize.x, 0, 0);
		}

		public override void SetupComplete()
		{
			if (!DalnomexDataManager.GetUser().tutorial.isCleared)
			{
				PlayMainTutorial();
			}
			else
			{
				// Flick input is registered only when the tutorial is cleared; EndTaskStart
				// removes it under the same check.
				InputManager.Instance.FlickCallback += this.OnFlick;
			}

			currentModule.StartParameterAnimation();
			SetBusy(false);
		}

		public override void EndTaskStart()
		{
			SetBusy(true);

			if (changeDeckCoroutine != null)
			{
				StopCoroutine(changeDeckCoroutine);
			}
			this.userDecks = null;

			if (!DalnomexDataManager.GetUser().tutorial.isCleared)
			{
				TutorialController.HideController();
			}
			else
			{
				InputManager.Instance.FlickCallback -= this.OnFlick;
			}
			

			currentModule.StopParameterAnimation();
			subModule.StopParameterAnimation();

			// ステージ情報のシーン終了時
			if (attrSeq != null)
			{
				attrSeq.Kill();
			}

			if (recommendSeq != null)
			{
				recommendSeq.Kill();
			}
		}

		/// <summary>
		/// ステージ情報に応じてステージ情報の表示UIの調整.
		/// </summary>
		/// <param name="stage"></param>
		protected virtual void SetupStage(StageInfo stage) {
			// True only when the stage has at least one attribute; it decides whether an attribute
			// animation exists and how much padding the name gets.
			bool hasAttribute = stage.attributes != null && stage.attributes.Count > 0;

			// 属性が存在したら，追加でアニメーションを作成 (削除判定が必要)
			if (hasAttribute)
			{
				// icon
				attrSeq = QuestHelper.CreateAttrIconAnimation(stageAttribute, stage.attributes);
			}

			this.stageName.text = stage.name;
			// ここはMakePerfectしないと上品な桁数に対する枠幅にならない
			this.stageName.MakePixelPerfect();
			// The width is set to the rendered text width, rounded up, then padded 10 without an
			// attribute icon or 70 with one; a printed width of 183.2 becomes 184, then 254 with
			// an attribute.
			this.stageName.width = Mathf.CeilToInt(this.stageName.printedSize.x);

			this.stageName.width += (!hasAttribute) ? 10 : 70;

			Attribute? attr = null;
			// A recommended attribute is computed only when the stage has exactly one attribute,
			// as the attribute with GOOD compatibility against it.
			if(stage.attributes != null && stage.attributes.Count == 1)
			{
				attr = GameDefine.GetAttributeByCompatibility(stage.attributes[0], Compatibility.GOOD, true);
			}
			
			// The balloon appears if there is a recommended attribute or any recommended weapon;
			// otherwise it is hidden and recommendSeq keeps its previous value.
			if(attr != null || stage.weaponTypes.Count > 0)
			{
				this.recommendSeq = CreateRecommendIconAnimation(attr, stage.weaponTypes);
				recommendBalloon.gameObject.SetActive(true);
			}
			else
			{
				recommendBalloon.gameObject.SetActive(false);
			}

			isNoSupport = stage.mode.isNoSupport;
			if(supporterIcon != null)
			{
				supporterIcon.gameObject.SetActive(!isNoSupport);
			}
			if(supporterNoti != null)
			{
				supporterNoti.gameObject.SetActive(isNoSupport == true);
			}
			// The button label depends on whether the stage allows a supporter.
			string lbl = !isNoSupport ? "home.quest.deck.to_supporter" : "home.quest_deck.no_support.btn";
			executeButtonLabel.text = Localize.Get(lbl);
		}

		/// <summary>
		/// Fills the attribute and weapon icons, places the balloon anchors for one or two weapons,
		/// and sets the starting alphas. It returns a looping cross-fade only when both an
		/// attribute and weapons exist; otherwise it returns null.
		/// </summary>
		private Sequence CreateRecommendIconAnimation(Attribute? attr, List<WeaponType> weapons)
		{
			Sequence seq = null;
			bool hasMultiWep      = false;

			if(attr != null)
			{
				var attribute = (Attribute)attr;
				recommendAttrIcon.spriteName  = attribute.GetSmallIconName();
				recommendAttrLabel.text       = Localize.Get("home.quest.deck.recommend_attribute." + attribute.ToString().ToLower());
				DalnomexLabelColor.UpdateLabelColor(recommendAttrLabel, attribute.ConvertLabelColor());
			}

			if(weapons != null && recommendWeaponIcon.Count > 0 && weapons.Count > 0)
			{
				recommendWeaponIcon[0].spriteName = weapons[0].GetIconNameS();
				
				if(recommendWeaponIcon.Count > 1 && weapons.Count > 1)
				{
					recommendWeaponIcon[1].spriteName = weapons[1].GetIconNameS();
					recommendWeaponIcon[1].gameObject.SetActive(true);
					hasMultiWep = true;
				}
				else
				{
					recommendWeaponIcon[1].gameObject.SetActive(false);
				}
			}
			
			// Two weapon icons need a wider container and a balloon that extends further left.
			if(hasMultiWep)
			{
				recommendWeaponContainer.rightAnchor.absolute = 44;
				recommendBalloon.leftAnchor.absolute          = -27;
			}
			else
			{
				recommendWeaponContainer.rightAnchor.absolute = -11;
				recommendBalloon.leftAnchor.absolute          = -7;
			}
			
			// The attribute block shows first when present; otherwise only the weapon block is
			// visible.
			if(attr != null)
			{
				recommendAttrContainer.alpha   = 1f;
				recommendWeaponContainer.alpha = 0f;
			}
			else
			{
				recommendAttrContainer.alpha   = 0f;
				recommendWeaponContainer.alpha = 1f;
			}
			
			if(attr != null && weapons != null && weapons.Count > 0)
			{
				// One loop lasts 4.8 s: the attribute shows for 2 s, fades over 0.2 s while the
				// weapons fade in over 0.2 s, the weapons show for 2 s, and then it fades back.
				// SetLoops(-1) repeats it forever, so EndTaskStart must kill it.
				seq = DOTween.Sequence();
				seq.AppendInterval(2f);
				seq.Append(DOTween.To(() => recommendAttrContainer.alpha, (a) => recommendAttrContainer.alpha= a, 0f, 0.2f));
				seq.Append(DOTween.To(() => recommendWeaponContainer.alpha, (a) => recommendWeaponContainer.alpha= a, 1f, 0.2f));
				seq.AppendInterval(2f);
				seq.Append(DOTween.To(() => recommendWeaponContainer.alpha, (a) => recommendWeaponContainer.alpha= a, 0f, 0.2f));
				seq.Append(DOTween.To(() => recommendAttrContainer.alpha, (a) => recommendAttrContainer.alpha= a, 1f, 0.2f));
				seq.SetLoops(-1);
				seq.Play();
			}

			return seq;
		}
		
		/// <summary>
		/// デッキを変更する.
		/// </summary>
		/// <param name="nextDeck">Next deck type.</param>
		/// <param name="flip">Direction flip.</param>
		IEnumerator ChangeDeck(DeckType nextDeck, bool flip) {
			// A second flick during a slide exits here, and busy stays set until the slide ends.
			if(busy) yield break;

			SetBusy(true);
			currentModule.StopParameterAnimation();
			
			// pos is the screen width, negated for a right flick. The outgoing module gets -pos
			// and the incoming one gets pos, so the two move with opposite offsets.
			float pos = (flip) ? ScreenManager.ScreenSize.x * -1f : ScreenManager.ScreenSize.x;
			// Set before SetupDeck, which reads currentDeckType for the team label and the
			// carousel index.
			currentDeckType = nextDeck;

			SetupDeck(this.userDecks.userDecks[nextDeck], subModule);
			battleSettingDisplay.SetSelectDeck(nextDeck);

			// 横スクロールのアニメーション再生
			subModule.transform.localPosition = Vector3.zero;
			
			// 今表示しているものを退避させる
			DalnomexCommonAnimation.CommonTransition.SpecifiedSlideOut(currentModule.widget, new Vector3(-pos, 0f, 0f))
										.Play();
			// 次に表示するものをスライドインさせる
			yield return DalnomexCommonAnimation.CommonTransition.SpecifiedSlideIn(subModule.widget, new Vector3(pos, subModule.transform.localPosition.y, 0f))
										.Play().WaitForCompletion();
			// The parameter animation restarts only after the slide-in finishes.
			subModule.StartParameterAnimation();

			// スワイプさせる前に左側によせる
			DeckModule tmp    = currentModule;
			currentModule     = subModule;
			subModule         = tmp;
			subModule.transform.localPosition = new Vector3(-1f * ScreenManager.ScreenSize.x, 0, 0);

			SetBusy(false);
		}
		
		/// <summary>
		/// Set the "00 TEAM" text.
		/// And set the carousel index
		/// Set the cards parameters.
		/// </summary>
		/// <param name="deck">UserDeckInfo.</param>
		/// <param name="target">Target.</param>
		private void SetupDeck(UserDeckInfo deck, DeckModule target)
		{
			// The deck type is used as a zero-based index, so the label shows index+1; deck 1
			// shows as team 2.
			int index = (int)this.currentDeckType;
			this.teamNumLabel.text = Localize.Get("home.quest_deck.team_num",index+1);
			this._caroucel.MoveIndex(index);
			target.Setup(deck.GetCardParameters());
		}

		public void ResetSuppoterPosition()
		{
			currentModule.ResetSuppoterPosition();
			subModule.ResetSuppoterPosition();
		}

		public DeckMemberModule CreateSuppoterCell()
		{
			// Refreshes the current module from the current deck before returning its supporter
			// container.
			SetupDeck(userDecks.userDecks[currentDeckType], currentModule);
			return currentModule.GetSupportContainer();
		}

		/// <summary>
		/// ステージ切り替え用のアニメーションを返す.
		/// </summary>
		public override Sequence GetContentHideSequence()
		{
			Sequence seq = DalnomexCommonAnimation.CommonTransition.FadeOut(this.panel);

			// サポーター表示をHomeに戻す必要がある場合
			if(isChangeSupport)
			{
				DeckMemberModule supporterContainer = currentModule.GetSupportContainer();
				battleSettingDisplay.SetSupporterCell(supporterContainer);
				seq.Join(battleSettingDisplay.GetSupporterSequence());
			}

			return seq;
		}

		/// <summary>
		/// Inputからのフリックで呼び出される
		/// </summary>
		/// <param name="direction">Direction.</param>
		public void OnFlick(InputManager.Direction direction) {
			if (!IsActionEnabled)
			{
				return;
			}

			// 横以外はなにもしない
			if((direction & InputManager.Direction.VERTICAL) != 0) return;

			// RIGHT moves to the previous deck and any other horizontal direction to the next,
			// with userDecks.maxDeckType as the limit for both.
			bool flip = direction == InputManager.Direction.RIGHT;
			
			DeckType nextDeckType = currentDeckType;
			if(flip)
				nextDeckType = global::Utility.PrevEnumValue(currentDeckType, this.userDecks.maxDeckType);
			else
				nextDeckType = global::Utility.NextEnumValue(currentDeckType, this.userDecks.maxDeckType);

			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.SWIPE);
			// The coroutine is stored so EndTaskStart can stop it.
			changeDeckCoroutine = StartCoroutine(ChangeDeck(nextDeckType, flip));
		}

		/// <summary>
		/// 決定ボタンクリック時処理.
		/// </summary>
		protected virtual void OnClickExecuteButton() {
			if (!IsActionEnabled)
			{
				return;
			}
			SetBusy(true);
			
			// The supporter hand-back is needed only when the stage allows a supporter.
			isChangeSupport = !isNoSupport;

			// デッキ選択処理を行う
			battleSettingDisplay.SelectDeck(currentDeckType);
		}

		private void OnClickDeckEditButton()
		{
			if (!IsActionEnabled)
			{
				return;
			}

			SetBusy(true);
			battleSettingDisplay.SelectDeckChange();
		}
	}



}
