/*
 * Drives the card-deck screen, which shows either a whole deck or one card row of the current deck
 * and switches between the two with fades. On enable it reads the incoming parameter to pick the
 * deck, view and starting card, builds editable copies of all user decks, and waits for the
 * matching sub-display's setup; on completion it hooks flick input and the back button. Flicks
 * cycle the current deck, member taps open the card view, and returning to the deck view first
 * saves the edited deck to the server. A shared busy flag blocks flicks, member buttons and the
 * back button while a transition, save or recommend window runs, and the chosen deck is stored as
 * the user's current deck on disable.
 */
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using DG.Tweening;
using Dalnomex.Api;
using Network;
using UnityEngine;

namespace Home.Card
{
	public class CardDeckDisplay : CardDisplayBase
	{
		[SerializeField]
		private UIPanel basePanel;

		[SerializeField]
		private CardDeckSelectDeckDisplay selectDeckDisplay;

		[SerializeField]
		private CardDeckSelectCardDisplay selectCardDisplay;

		[SerializeField]
		private CardDeckSubReleasePopup _subReleasePopup;

		[SerializeField]
		private DalnomexButtonBase member1Button;

		[SerializeField]
		private DalnomexButtonBase member2Button;

		[SerializeField]
		private DalnomexButtonBase member3Button;

		[SerializeField]
		private DalnomexButtonBase member4Button;

		[SerializeField]
		private DalnomexButtonBase teamRecommendButton;

		[SerializeField]
		private DalnomexButtonBase abilityRecommendButton;

		[SerializeField]
		private DalnomexButtonBase cardRecommendButton;	// カード詳細での編成推薦ボタン

		public CardDeckSubReleasePopup subReleasePopup
		{
			get { return _subReleasePopup; }
		}

		/// <summary>
		/// Which sub-display is active. It changes only in the switch callbacks at the end of a
		/// transition, so during a fade it still holds the old view.
		/// </summary>
		private ViewType viewType = ViewType.DECK;

		/// <summary>
		/// Editable copies of every user deck keyed by deck type; saves and recommendations replace
		/// entries here, and the sub-displays are set up from the entry for currentDeck.
		/// </summary>
		public ChangeCardAllDeckDto userDecks;
		public GameEnum.DeckType currentDeck;

		// スワイプ中
		private bool _busy;

		// 表示切り替え中
		public bool isChangeView { get; private set; }

		/// <summary>
		/// Filled with a character id by PlayVoice.
		/// </summary>
		private static readonly string CARD_DECK_IN_VOICE = "vo_cmn_{0}_deck-01";

		/// <summary>
		/// Lets OnCardDisableStart stop a view switch that is still running; it is not cleared when
		/// a switch ends normally.
		/// </summary>
		Coroutine switchCoroutine;

		/// <summary>
		/// スタート処理
		/// </summary>
		public override void OnStart()
		{
			RegisterScene(HomeSceneManager.DisplayState.CARD_DECK);

			// ボタンコールバック設定
			member1Button.onClick = OnTapMember1;
			member2Button.onClick = OnTapMember2;
			member3Button.onClick = OnTapMember3;
			member4Button.onClick = OnTapMember4;
			teamRecommendButton.onClick = OnTeamRecommendButton;
			abilityRecommendButton.onClick = OnAbilityRecommendButton;
			// Shares the team handler, which tells the window whether the deck view is showing, so
			// one window serves both views.
			cardRecommendButton.onClick = OnTeamRecommendButton;

			// Kept hidden until the display is enabled.
			SetActive(false);
		}

		/// <summary>
		/// Runs before the display appears: locks input, resolves the deck and view, and waits for
		/// the chosen sub-display's setup before placing the header, footer and back button. The
		/// recommend buttons take the back button's height and stay hidden until
		/// OnCardEnableComplete.
		/// </summary>
		protected override System.Collections.IEnumerator OnCardEnableStartCoroutine()
		{
			// ここに読み込む前処理を記述
			SetBusy(true);
			viewType = ViewType.DECK;

			subReleasePopup.Hide();

			// initialize display setting
			int selectCardIndex = 0;
			float initialScrollPosition = 0;

			var param = Parameter.parameter as DeckDisplayParameter;
			if (param != null)
			{
                // A null deckType in the parameter falls back to the stored current deck, as with
                // the one-argument constructor given null.
                currentDeck = param.deckType ?? DalnomexDataManager.CurrentUserDeck;
				viewType = param.viewType;
				selectCardIndex = param.selectCardIndex;
				initialScrollPosition = param.scrollPosition;
			}
			else
			{
				// カラオケルームからの復帰時などパラメーターがない場合は最後に選択したデッキを表示する
				currentDeck = DalnomexDataManager.CurrentUserDeck;
			}

			// Replaced on every enable, so the screen starts from whatever GetUserDecks returns at
			// that moment.
			userDecks = new ChangeCardAllDeckDto(DalnomexDataManager.GetUser().GetUserDecks());

			// Flicks from the deck sub-display go through the same guarded handler as global flick
			// input.
			selectDeckDisplay.OnFlick = Flick;

			selectDeckDisplay.gameObject.SetActive(viewType == ViewType.DECK);
			selectCardDisplay.gameObject.SetActive(viewType == ViewType.CARD);

			Coroutine setupCoroutine;

			if (viewType == ViewType.DECK)
			{
				selectDeckDisplay.panel.alpha = 1;
				// currentDeck must be a key of decks; otherwise the dictionary indexer throws.
				setupCoroutine = StartCoroutine(selectDeckDisplay.Setup(userDecks.decks[currentDeck]));
			}
			else
			{
				selectCardDisplay.panel.alpha = 1;
				setupCoroutine = StartCoroutine(selectCardDisplay.Setup(userDecks.decks[currentDeck], selectCardIndex, initialScrollPosition));

				manager.ui.help.Disable();

				manager.ui.menu.SetActive(false);
			}

			// Header, footer and back button are placed only after the sub-display has been built.
			yield return setupCoroutine;

			manager.ui.SetHeaderActive(viewType == ViewType.DECK);
			manager.ui.SetFooterActive(viewType == ViewType.DECK);

			// True gives the deck-view position and false the card-view one; the recommend buttons
			// then follow its height.
			manager.ui.backButton.SetPosition(viewType == ViewType.DECK);

			// Keeps each button's x and copies the back button's y so they line up with it.
			teamRecommendButton.transform.localPosition = new Vector3(teamRecommendButton.transform.localPosition.x, manager.ui.backButton.GetLocalPosition().y);
			abilityRecommendButton.transform.localPosition = new Vector3(abilityRecommendButton.transform.localPosition.x, manager.ui.backButton.GetLocalPosition().y);
			cardRecommendButton.transform.localPosition = new Vector3(cardRecommendButton.transform.localPosition.x, manager.ui.backButton.GetLocalPosition().y);

			teamRecommendButton.gameObject.SetActive(false);
			abilityRecommendButton.gameObject.SetActive(false);
			cardRecommendButton.gameObject.SetActive(false);
		}

		/// <summary>
		/// Releases the enable lock and subscribes to flicks; the unsubscribe in OnCardDisableStart
		/// must stay paired with this, or the handler is added again on every enable.
		/// </summary>
		protected override void OnCardEnableComplete()
		{
			// ここに読み込む完了後の処理を記述
			SetBusy(false);

			InputManager.Instance.FlickCallback += Flick;

			if (viewType == ViewType.DECK)
			{
				manager.ui.backButton.SetActive(true);
                teamRecommendButton.gameObject.SetActive(true);
                abilityRecommendButton.gameObject.SetActive(true);

				selectDeckDisplay.ui.ShowParameterAnimation();
			}
			else
			{
				manager.ui.title.DisableTitle();
				manager.ui.help.Disable();
				cardRecommendButton.gameObject.SetActive(true);

				selectCardDisplay.PlaySlideInAnim();
			}

			// Back button behaviour depends on viewType, so it is set after the view is final.
			SetBackButtonAction();

			manager.popupTutorialController.Show(PopupTutorialType.CARD_DECK);
		}

		protected override void OnCardDisableStart()
		{
			// ここに離れるときの処理を記述
			if (switchCoroutine != null)
			{
				// 表示切り替え中にシーンを抜けた場合はコルーチンを止める
				StopCoroutine(switchCoroutine);
				switchCoroutine = null;
			}

			InputManager.Instance.FlickCallback -= Flick;

			selectDeckDisplay.ui.StopParameterAnimation();

			// Lets the next enable without a parameter reopen the deck the user last viewed.
			DalnomexDataManager.CurrentUserDeck = currentDeck;
		}

		protected override void OnCardDisableComplete()
		{
			selectDeckDisplay.DisableTask();
			selectCardDisplay.DisableTask();
		}

		/// <summary>
		/// Locks input and marks a view change, then runs the fade; viewType becomes CARD only in
		/// the callback, after the card display is fully shown. If the coroutine is stopped on
		/// disable, the callback never runs.
		/// </summary>
		public void ChangeToCardDisplay(int index)
		{
			SetBusy(true);
			isChangeView = true;

			switchCoroutine = StartCoroutine(
				_ChangeToCardDisplay(index, () =>
					{
						viewType = ViewType.CARD;

						SetBackButtonAction();

						SetBusy(false);
						isChangeView = false;

						return;
					}
				)
			);
		}

		/// <summary>
		/// Order: hide title, help and buttons, move the back button to its card-view position,
		/// fade out the deck panel, set up the card display at the tapped row with scroll 0, fade
		/// it in, then show the back and card recommend buttons.
		/// </summary>
		private IEnumerator _ChangeToCardDisplay(int index, System.Action callback)
		{
			manager.ui.title.DisableTitle();
			manager.ui.help.Disable();
			manager.ui.backButton.SetActive(false);
			teamRecommendButton.gameObject.SetActive(false);
            abilityRecommendButton.gameObject.SetActive(false);
            cardRecommendButton.gameObject.SetActive(false);

			manager.ui.backButton.SetPosition(false);

			manager.ui.menu.SetActive(false);

			// 詳細表示バトン直前なのでヘッダーフッターを非表示
			if (IsEnableHeader())
			{
				manager.ui.SetHeaderActive(false);
				manager.ui.SetFooterActive(false);
			}

			teamRecommendButton.transform.localPosition = new Vector3(teamRecommendButton.transform.localPosition.x, manager.ui.backButton.GetLocalPosition().y);
			abilityRecommendButton.transform.localPosition = new Vector3(abilityRecommendButton.transform.localPosition.x, manager.ui.backButton.GetLocalPosition().y);
			cardRecommendButton.transform.localPosition = new Vector3(cardRecommendButton.transform.localPosition.x, manager.ui.backButton.GetLocalPosition().y);

			selectDeckDisplay.ui.StopParameterAnimation();
			// The card panel is made active but transparent so its setup runs unseen and the
			// fade-in starts from zero.
			selectCardDisplay.panel.alpha = 0.0f;
			selectCardDisplay.gameObject.SetActive(true);
			// WaitForCompletion yields until the DOTween fade has finished.
			yield return DalnomexCommonAnimation.CommonTransition.FadeOut(selectDeckDisplay.panel).Play().WaitForCompletion();


			yield return StartCoroutine(selectCardDisplay.Setup(userDecks.decks[currentDeck], index, 0f));

			yield return DalnomexCommonAnimation.CommonTransition.FadeIn(selectCardDisplay.panel).Play().WaitForCompletion();

			selectCardDisplay.PlaySlideInAnim();

			selectDeckDisplay.gameObject.SetActive(false);

			member1Button.widget.alpha = member2Button.widget.alpha = member3Button.widget.alpha = member4Button.widget.alpha = 1.0f;
			manager.ui.backButton.SetActive(true);
			cardRecommendButton.gameObject.SetActive(true);

			if (callback != null)
			{
				callback();
			}
		}

		/// <summary>
		/// Same lock pattern as ChangeToCardDisplay; changedDto is the deck as edited in the card
		/// view.
		/// </summary>
		public void ChangeToDeckDisplay(ChangeCardDeckDto changedDto)
		{
			SetBusy(true);
			isChangeView = true;

			switchCoroutine = StartCoroutine(
				_ChangeToDeckDisplay(changedDto, () =>
					{
						manager.ui.backButton.SetActive(true);
						manager.ui.menu.SetActive(true);

						viewType = ViewType.DECK;

						SetBackButtonAction();

						SetBusy(false);
						isChangeView = false;

						return;
					}
				)
			);
		}

		/// <summary>
		/// The save comes before any visual change, so the card view stays on screen while the
		/// request runs. A deck that is unchanged or has no leader is not stored, and the deck view
		/// is then rebuilt from the existing userDecks entry.
		/// </summary>
		private IEnumerator _ChangeToDeckDisplay(ChangeCardDeckDto changedDto, System.Action callback)
		{
			// まずデッキを保存
			yield return StartCoroutine(SaveDeck(changedDto));

			manager.ui.backButton.SetActive(false);
			teamRecommendButton.gameObject.SetActive(false);
            abilityRecommendButton.gameObject.SetActive(false);
            cardRecommendButton.gameObject.SetActive(false);

			manager.ui.backButton.SetPosition(true);
			// Only the team and ability buttons are moved, because the card recommend button stays
			// hidden in the deck view.
			teamRecommendButton.transform.localPosition = new Vector3(teamRecommendButton.transform.localPosition.x, manager.ui.backButton.GetLocalPosition().y);
			abilityRecommendButton.transform.localPosition = new Vector3(abilityRecommendButton.transform.localPosition.x, manager.ui.backButton.GetLocalPosition().y);

			selectDeckDisplay.panel.alpha = 0.0f;
			selectDeckDisplay.gameObject.SetActive(true);
			yield return DalnomexCommonAnimation.CommonTransition.FadeOut(selectCardDisplay.panel).Play().WaitForCompletion();

			// ヘッダーフッターを表示
			if (IsEnableHeader())
			{
				manager.ui.SetHeaderActive(true);
				manager.ui.SetFooterActive(true);
			}

			// 表示アサインされたデータを更新して前の表示へ
			manager.ui.title.ChangeTitle(Localize.Get(DisplayTitleController.DISPLAY_TITLE[HomeSceneManager.DisplayState.CARD_DECK]));
			manager.ui.help.Setup(HomeSceneManager.DisplayState.CARD_DECK);

			yield return StartCoroutine(selectDeckDisplay.Setup(userDecks.decks[currentDeck]));

			// A 0.2 second pause between the rebuilt deck display and its fade-in.
			yield return new WaitForSeconds(0.2f);

			yield return DalnomexCommonAnimation.CommonTransition.FadeIn(selectDeckDisplay.panel).Play().WaitForCompletion();
			selectCardDisplay.gameObject.SetActive(false);

			selectDeckDisplay.ui.ShowParameterAnimation();

			manager.ui.backButton.SetActive(true);
			teamRecommendButton.gameObject.SetActive(true);
            abilityRecommendButton.gameObject.SetActive(true);

			if (callback != null)
			{
				callback();
			}
		}


		/// <summary>
		/// Sends the deck only when it is non-null, flagged changed and has a leader; any other
		/// input does nothing. After the request, mission results are applied, the dto is stored
		/// under currentDeck (not its own deckType) and its flag cleared, so a second call with the
		/// same dto sends nothing.
		/// </summary>
		public IEnumerator SaveDeck(ChangeCardDeckDto changedDto)
		{
			if (changedDto != null && changedDto.isChanged)
			{
				if (changedDto.HasLeader())
				{
                    DeckSetConnection conn = new DeckSetConnection(
                        changedDto.deckType.ToString(),
						UserDeckHelper.ConvertDeckDto(changedDto),
						(dto) => { return dto != null; } );

					yield return conn;

					missionHelper.UpdateCheckedMission(conn.missionCheck);

					userDecks.decks[currentDeck] = changedDto;
					changedDto.isChanged = false;
				}
			}
		}

		/// <summary>
		/// Converts each character's ability list into request items, each ability carrying its
		/// position name and user ability id. A null list returns at once and an empty list sends
		/// nothing.
		/// </summary>
		public IEnumerator SaveAbility(List<UserCharacterAbilityInfo> abilitySetList)
		{
			if(abilitySetList == null) {
				yield break;
			}

			// データの作成
			var data = new List<AbilityMultiSetListDto>();
			abilitySetList.ForEach(abilitySet => {
				var item = new AbilityMultiSetListDto();
				item.character_id = abilitySet.characterId;
				item.abilities = new AbilityMultiSetAbilitiesDto[abilitySet.abilities.Count];
				for(int i = 0;i < abilitySet.abilities.Count;++i) {
					item.abilities[i] = new AbilityMultiSetAbilitiesDto();
					item.abilities[i].position = AbilityHelper.GetSetPositionName(abilitySet.abilities[i].position);
					item.abilities[i].user_ability_id = abilitySet.abilities[i].info.abilityId;
				}
				data.Add(item);
			});

			// data is never null here; the count check skips the request when the input list was
			// empty.
			if(data != null && data.Count > 0) {
				var connection = new AbilityMultiSetConnection(data,
        (dto, dto2) => {
          if (dto == null) { return false; }
          if (!dto.success) { return false; }
          missionHelper.UpdateCheckedMission(dto2);
          return true;
        }
				);
				yield return connection;
			}
			yield break;
		}

		/// <summary>
		/// デッキのフリック
		/// </summary>
		/// <param name="direction"></param>
		public void Flick(InputManager.Direction direction)
		{
			// Ignored while busy, while a popup tutorial shows, for any direction with a vertical
			// bit, and in the card view.
			if (_busy || popupTutorial.isShowing || ((direction & InputManager.Direction.VERTICAL) != 0) || viewType == ViewType.CARD)
			{
				return;
			}
			SetBusy(true);

			// RIGHT moves to the previous deck and any other horizontal direction to the next,
			// bounded by maxDeckType.
			bool toBack = direction == InputManager.Direction.RIGHT;
			if (toBack)
				this.currentDeck = Utility.PrevEnumValue(this.currentDeck, userDecks.maxDeckType);
			else
				this.currentDeck = Utility.NextEnumValue(this.currentDeck, userDecks.maxDeckType);
			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.SWIPE);

			selectDeckDisplay.ui.StopParameterAnimation();

            // The lock set above is released only when the deck change animation calls back.
            StartCoroutine(selectDeckDisplay.ChangeDeck(userDecks.decks[currentDeck], toBack, 
				() => {
					selectDeckDisplay.ui.ShowParameterAnimation();
                	SetBusy(false);
				}
			));
		}

		/// <summary>
		/// スワイプ中かどうかのフラグ設定
		/// </summary>
		/// <param name="busy"></param>
		public void SetBusy(bool busy)
		{
			// スワイプ中は前へ戻るボタン無効化
			_busy = busy;
			// Only the back button's collider and the member buttons' enabled flags are toggled;
			// flicks are blocked by the checks on _busy.
			manager.ui.backButton.enabledCollider = !busy;
			member1Button.enabled = member2Button.enabled = member3Button.enabled = member4Button.enabled = !busy;
		}

		/// <summary>
		/// Stops any playing voice first so voices don't overlap; for example an id of x plays
		/// "vo_cmn_x_deck-01".
		/// </summary>
		public void PlayVoice(string characterId)
		{
			SoundManager.StopVoice();

			SoundManager.PlayAssetVoice(string.Format(CARD_DECK_IN_VOICE, characterId));
		}

		/// <summary>
		/// Locks input while the window is open; the last callback passed to SetContent releases
		/// the lock.
		/// </summary>
		public void OnTeamRecommendButton()
		{
			SetBusy(true);
			var popup = DeckRecommendWindow.Create(gameObject);
			popup.SetContent(
				(param) => {
					// The busy lock is kept while the recommended deck is saved and redrawn;
					// ChangeRecommendDeck releases it at its end.
					StartCoroutine(ChangeRecommendDeck(param));
				},
				viewType == ViewType.DECK,
				() => SetBusy(false)
			);

			popup.Open();
		}

		/// <summary>
		/// Cancel closes the window and unlocks; OK closes it and starts ChangeRecommendAbility
		/// with the window's chosen type, leaving the lock for the result window to release.
		/// </summary>
		public void OnAbilityRecommendButton()
		{
			SetBusy(true);
			var popup = AbilityRecommendWindow.Create(gameObject);
			popup.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () => {
				popup.Close();
				SetBusy(false);
			});
			var baseSprite = popup.baseSprite.cachedTransform;
			DalnomexWindowButton okButton = DalnomexWindowButton.CreateWindowButton(popup.gameObject);
			okButton.SetButtonColor(DalnomexWindowButton.ButtonColor.ORANGE);
			okButton.playSEType = DalnomexButtonBase.ButtonSEType.OK;
			okButton.Setup(baseSprite, DalnomexWindowButton.ButtonSide.DOUBLE_RIGHT, Localize.Get("home.card_deck.recommend.ability.ok_button"), () => {
				StartCoroutine(ChangeRecommendAbility(popup.GetRecommendType()));
				popup.Close();
			});
			popup.AddWindowButton(okButton);
			popup.Open();
		}

		/// <summary>
		/// In the card view the selected row is passed to the recommendation; in the deck view -1
		/// is passed. After saving, the current view is redrawn from the new deck and the lock
		/// released.
		/// </summary>
		private IEnumerator ChangeRecommendDeck(Tuple<GameEnum.Attribute?, bool, bool> param)
		{
			int rowindex = -1;
			if (viewType == ViewType.CARD)
			{
				rowindex = selectCardDisplay.index;
			}

			ChangeCardDeckDto newDeck = DeckRecommendHelper.CreateRecommendDeck(userDecks.decks[currentDeck], param, rowindex);

			yield return StartCoroutine(SaveDeck(newDeck));
			// Stored even when SaveDeck skipped sending it, so the screen shows the recommendation
			// in either case.
			userDecks.decks[currentDeck] = newDeck;

			if (viewType == ViewType.DECK)
			{
				yield return StartCoroutine(selectDeckDisplay.Setup(newDeck));
				selectDeckDisplay.ui.ShowParameterAnimation();
			}
			else
			{
				yield return StartCoroutine(selectCardDisplay.Setup(newDeck, selectCardDisplay.index, selectCardDisplay.scrollPosition));
				selectCardDisplay.PlaySlideInAnim();
			}
			SetBusy(false);
		}

		/// <summary>
		/// Builds the deck's ability sets from the chosen priority and target, keeps both choices
		/// in local settings for the next time, and sends them only when the user owns abilities;
		/// either result window releases the lock when closed.
		/// </summary>
		private IEnumerator ChangeRecommendAbility(Tuple<bool, bool> param)
		{
			List<UserCharacterAbilityInfo> abilitySet = AbilityHelper.GetCharacterAbilitySet(userDecks.decks[currentDeck], param.Item1, param.Item2);
			LocalSettingData setting = DalnomexDataManager.GetLocalSetting();
			setting.abilityRecommendPriority = param.Item1;
			setting.abilityRecommendTarget = param.Item2;
			DalnomexDataManager.SaveLocalSetting();

			var abilities = DalnomexDataManager.GetUser().GetUserAbilities();
			if(abilities != null && abilities.Count > 0) {
				yield return StartCoroutine(SaveAbility(abilitySet));
				var popup = AbilityRecommendResultWindow.Create(gameObject, () => SetBusy(false));
        var showCharacterAbilitySet = new List<UserCharacterAbilityInfo>();
				// abilitySet is read by slot index, so it must line up with the deck's card slots;
				// only slots with a main card appear in the result.
				for(int i = 0;i < userDecks.decks[currentDeck].cards.Count;++i) {
					if(userDecks.decks[currentDeck].cards[i] != null && userDecks.decks[currentDeck].cards[i].main != null) {
						showCharacterAbilitySet.Add(abilitySet[i]);
					}
				}
        popup.SetContent(param.Item2, showCharacterAbilitySet);
				popup.Open();
			} else {
				var popup = DalnomexCommonWindowBase.CreateCommonWindow(gameObject);
				popup.SetPanelDepth(3500);
				popup.SetTitle(Localize.Get("home.card_deck.recommend.ability.result.title"))
					.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M)
					.SetMessage(Localize.Get("home.card_deck.recommend.ability.result.empty"))
					.AddWindowButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, () => {
						popup.Close();
						SetBusy(false);
					});
				popup.Open();
			}

			// The deck display is redrawn after either window opens, in both branches.
			yield return StartCoroutine(selectDeckDisplay.Setup(userDecks.decks[currentDeck]));
		}

		/// <summary>
		/// メンバー1タップ時
		/// </summary>
		private void OnTapMember1()
		{
			OnTapMember(0);
		}

		/// <summary>
		/// メンバー2タップ時
		/// </summary>
		private void OnTapMember2()
		{
			OnTapMember(1);
		}

		/// <summary>
		/// メンバー3タップ時
		/// </summary>
		private void OnTapMember3()
		{
			OnTapMember(2);
		}

		/// <summary>
		/// メンバー4タップ時
		/// </summary>
		private void OnTapMember4()
		{
			OnTapMember(3);
		}

		/// <summary>
		/// Taps are dropped while busy, since SetBusy only disables the button components.
		/// </summary>
		private void OnTapMember(int index)
		{
			if (_busy)
			{
				return;
			}

			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
			ChangeToCardDisplay(index);
		}

		/// <summary>
		/// Passed in through Parameter.parameter: a null deckType means the stored current deck,
		/// and fromDisplay and returnParameter decide where the back button leads.
		/// </summary>
		public class DeckDisplayParameter : CardBaseParameter
		{
			public GameEnum.DeckType? deckType;
			public HomeSceneManager.DisplayState? fromDisplay;
			public ViewType viewType;
			public int selectCardIndex;

			public IDisplayChangeParameter returnParameter;

			public DeckDisplayParameter(GameEnum.DeckType? deckType, HomeSceneManager.DisplayState? fromDisplay, ViewType viewType, int selectCardIndex = 0, float position = 0f) : base(position)
			{
				this.deckType = deckType;
				this.fromDisplay = fromDisplay;
				this.viewType = viewType;
				this.selectCardIndex = selectCardIndex;
			}

			/// <summary>
			/// Shortcut for the deck view with row 0 and scroll 0.
			/// </summary>
			public DeckDisplayParameter(GameEnum.DeckType? deckType) : this(deckType, null, ViewType.DECK)
			{

			}
		}

		public enum ViewType
		{
			DECK,
			CARD
		}

		// 親のHomeSceneManagerを返す
		public HomeSceneManager GetHomeSceneManager()
		{
			return manager;
		}

		/// <summary>
		/// Builds a parameter that reopens this display on the current deck with the given view,
		/// row and the card display's current scroll. fromDisplay and returnParameter are copied
		/// from the incoming parameter so the back chain survives a trip to another display.
		/// </summary>
		public IDisplayChangeParameter GetChangeParameter(ViewType viewType = ViewType.DECK, int selectCardIndex = 0)
		{
			var param = Parameter.parameter as DeckDisplayParameter;

			var changeParam = new DeckDisplayParameter(currentDeck, null, viewType, selectCardIndex, selectCardDisplay.scrollPosition);
			if (param != null)
			{
				changeParam.returnParameter = param.returnParameter;
				changeParam.fromDisplay = param.fromDisplay;
			}

			return changeParam;
		}

		/// <summary>
		/// In the card view, back asks the card display to return and clears the override only when
		/// BackToDeck reports true, so a refused attempt keeps it for the next tap. In the deck
		/// view, back goes to fromDisplay with returnParameter.
		/// </summary>
		private void SetBackButtonAction()
		{
			if (viewType == ViewType.CARD)
			{
				manager.ui.backButton.ClickOverrideAction = () =>
				{
					bool result = selectCardDisplay.BackToDeck();

					if (result) manager.ui.backButton.ClickOverrideAction = null;
				};
			}
			else if(viewType == ViewType.DECK)
			{
				var param = Parameter.parameter as DeckDisplayParameter;
				// For example, with no parameter or a null fromDisplay, back leads to CARD_TOP.
				HomeSceneManager.DisplayState displayState = param == null ? HomeSceneManager.DisplayState.CARD_TOP : param.fromDisplay ?? HomeSceneManager.DisplayState.CARD_TOP;
				IDisplayChangeParameter changeParam = param == null ? null : param.returnParameter;

				manager.ui.backButton.ClickOverrideAction = () => {
					manager.SwitchDisplayBlack(displayState, changeParam);
				};
			}
		}

		/// <summary>
		/// A null card is ignored; otherwise card detail opens with a return parameter for the deck
		/// view at row 0 of the current deck.
		/// </summary>
		public void LongPressCard(UserCardInfo userCard)
		{
			if (userCard == null)
			{
				return;
			}

			// 詳細に移動する時のパラメータ作成
			ToCardDetailParameter toCardDetailParam = new ToCardDetailParameter(CardDetail.CardDetailModuleParameter.CreateUserCardParam(userCard));

			//戻る時のパラメータ作成
			var returnParam = GetChangeParameter(ViewType.DECK, 0);
			toCardDetailParam.returnParam = returnParam;

			GetHomeSceneManager().SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_DETAIL, toCardDetailParam);
		}
	}
}
