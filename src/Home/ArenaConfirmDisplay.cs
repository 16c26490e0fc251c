/*
 * Shows the arena confirmation screen for a chosen rival and starts the arena match. On opening,
 * it takes the rival, and optionally a deck, from the incoming display parameter, wires the view's
 * buttons and flick input, and fills the view with the user's decks. Flicks move the deck
 * selection. The edit and card-detail actions switch to other displays and hand back an
 * ArenaConfirmParameter so that this screen can reopen with the same rival. Confirm sends the
 * start request with the selected deck, and on closing the selected deck is saved as the current
 * user deck.
 */
using System;
using System.Collections;

using TalsaRa;

using Network;
using GameEnum;
using Home.Card;
using Home.CardDetail;

namespace Home
{
	/// <summary> アリーナ確認画面 </summary>
	public class ArenaConfirmDisplay : HomeDisplayBase
	{
		#region SerializeField property

		/// <summary> アリーナ確認画面View </summary>
		[UnityEngine.SerializeField]
		private ArenaConfirmView _arenaConfirmView;

		#endregion

		#region private property

		/// <summary> ライバル情報 </summary>
		private ArenaRivalParameter _rivalParam;

		#endregion

		#region Override methods

		public override void OnStart() {
			RegisterScene( HomeSceneManager.DisplayState.ARENA_CONFIRM );

			SetActive( false );
		}

		/// <summary> 画面が開く時の処理(OnStart更新前) </summary>
		protected override IEnumerator OnHomeEnableStartCoroutine() {
			manager.ui.menu.SetActive(false);

			// The current user deck is the default whenever the parameter carries no deck,
			// including when deckType is null.
			GameEnum.DeckType _deckType = DalnomexDataManager.CurrentUserDeck;
			if( Parameter.parameter is ArenaConfirmParameter ) {
				ArenaConfirmParameter _param = Parameter.parameter as ArenaConfirmParameter;
				_rivalParam = _param.rivalParam;
				_deckType = _param.deckType ?? DalnomexDataManager.CurrentUserDeck;
			}
			else {
				// A bare ArenaRivalParameter is also accepted. Any other parameter type leaves
				// _rivalParam null.
				_rivalParam = Parameter.parameter as ArenaRivalParameter;
			}

			_arenaConfirmView.SetConfirmButton( ConfirmButtonAction );
			_arenaConfirmView.SetEditButton( EditButtonAction );

			// 初期化
			_arenaConfirmView.ViewInit();

			yield return null;

			// ボタン座標設定
			_arenaConfirmView.SetRightButtonPosition( manager.ui.GetRightBtnPosition() );

			// This subscription is paired with the removal in OnHomeDisableComplete, so handlers
			// do not pile up across openings.
			InputManager.Instance.FlickCallback += OnFlickEvent;

			UserAllDecksInfo userDecks = DalnomexDataManager.GetUser().GetUserDecks();

			_arenaConfirmView.SetView( userDecks, _rivalParam.RivalInfo, _deckType, SelectCardDetail, OnFlickEvent );

		}

		/// <summary> 画面が開いた時の処理(OnStart更新後) </summary>
		protected override void OnHomeEnableComplete() {
			_arenaConfirmView.PlayOpenAnimation();
		}

		/// <summary> 画面が閉じる時の処理(OnStart更新後) </summary>
		protected override void OnHomeDisableComplete() {
			_arenaConfirmView.KillArrowAnim();
			InputManager.Instance.FlickCallback -= OnFlickEvent;

			manager.ui.backButton.SetActive(false);

			DalnomexDataManager.CurrentUserDeck = _arenaConfirmView.CurrentDeckIndex.Parse<GameEnum.DeckType>();

			SetActive( false );
		}

		#endregion

		#region private method

		/// <summary> 編集ボタンアクション </summary>
		private void EditButtonAction() {
			GameEnum.DeckType deck = _arenaConfirmView.CurrentDeckIndex.Parse<GameEnum.DeckType>();
			var param = new CardDeckDisplay.DeckDisplayParameter( deck );
			// 戻る時は呼ぶ側になる
			var returnParam = new ArenaConfirmParameter( _rivalParam, deck );
			// Clearing the deck makes the return from deck editing fall back to the current user
			// deck instead of the deck passed in here.
			returnParam.deckType = null; // 設定しないと現在編集中のidを再設定してしまう
			param.fromDisplay = HomeSceneManager.DisplayState.ARENA_CONFIRM;
			param.returnParameter = returnParam;
			manager.SwitchDisplayBlack( HomeSceneManager.DisplayState.CARD_DECK, param, null, false );
		}

		/// <summary> 確認OKボタンアクション </summary>
		private void ConfirmButtonAction() {
			StartCoroutine(ArenaStartCoroutine());
		}

		/// <summary> アリーナ開始処理コルーチン </summary>
		private IEnumerator ArenaStartCoroutine() {
			// The button stays disabled while the request is in flight, which prevents duplicate
			// starts.
			_arenaConfirmView.SetActiveConfirmButton( false );
			
			// With zero BP no request is sent, and the button is re-enabled so the user can pick
			// another deck.
			if( _arenaConfirmView.CurrentBP == 0 ) {
				_arenaConfirmView.SetActiveConfirmButton( true );
				yield break;
			}

			GameEnum.DeckType deckType = GameEnum.DeckType.DECK1;
			// A deck index that is not a defined DeckType value falls back to DECK1.
			if( System.Enum.IsDefined( typeof( GameEnum.DeckType ), _arenaConfirmView.CurrentDeckIndex ) ) {
				deckType = (GameEnum.DeckType)_arenaConfirmView.CurrentDeckIndex;
			}

			if( !DalnomexErrorUtility.TryCheckChangeDate() ) yield break;

			ArenaStartConnection connection = new ArenaStartConnection( _rivalParam.RivalInfo.userId, deckType.ToString(), QuestStartHelper.StartResponseCallbacks.OnArenaStart );
			yield return connection;

			if( connection.IsSuccess ) {
				// The start voice is picked by the leader of the deck that was sent in the
				// request.
				SoundManager.PlayAssetVoice( DalnomexDataManager.GetMaster().GetSituationVoice( VoiceSituationType.ARENA_START, DalnomexDataManager.GetUser().GetUserDecks().userDecks[deckType].GetDeckLeaderId() ) );

				StartCoroutine( manager.ChangeScene( ProjectScene.GameScene ) );
			}
			else {
				// On a failed request the button is re-enabled so the user can retry.
				_arenaConfirmView.SetActiveConfirmButton( true );
			}
		}

		/// <summary> フリックイベント </summary>
		/// <param name="flickDirection"> 方向 </param>
		private void OnFlickEvent( InputManager.Direction flickDirection ) {
			// Directions other than left and right are ignored.
			switch( flickDirection ) {
				case InputManager.Direction.LEFT:
					_arenaConfirmView.MoveUserDeckLeft();
					break;
				case InputManager.Direction.RIGHT:
					_arenaConfirmView.MoveUserDeckRight();
					break;
			}
		}

		/// <summary> カード詳細画面に行く </summary>
		private void SelectCardDetail( UserCardInfo userCard ) {
			GameEnum.DeckType deck = GameEnum.DeckType.DECK1;
			if( System.Enum.IsDefined( typeof( GameEnum.DeckType ), _arenaConfirmView.CurrentDeckIndex ) ) {
				deck = (GameEnum.DeckType)_arenaConfirmView.CurrentDeckIndex;
			}
			// The return parameter keeps the rival and the selected deck, so coming back from card
			// detail restores this screen in the same state.
			var parent = new ArenaConfirmParameter( _rivalParam, deck );
			var param = new ToCardDetailParameter( CardDetailModuleParameter.CreateSupporterCardParam( userCard ) );
			param.returnParam = parent;
			manager.SwitchDisplayBlack( HomeSceneManager.DisplayState.CARD_DETAIL, param, null, false );
		}

		#endregion
	}
}
