/*
 * Shows one ranked player's deck in the battle setup: the leader and three member cards, the
 * player's name, score heading and grade, and a colour taken from the leader's attribute. OnStart
 * scales the fixed and swiping layers to the screen height and widens the background lines to
 * match. SetupStart reads the chosen entry from battleSettingDisplay.selectedWinnerDeck and fills
 * the cards and header. The type-change button plays all four cards' hide animation, switches
 * their view mode and plays them back in, while a long tap on a card opens its detail screen with
 * the current settings passed as return data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TalsaRa;
using Network;
using Home.BattleSetting;
using Home.Tower;
using System.Linq;

namespace Home.BattleSetting
{
	/// <summary>戦闘設定 任意のデッキ設定</summary>
	public class BattleWinnerInfo : BattleSettingContentBase
	{
		public enum DeckContentType
		{
			MEMBER	= 0,
			ABILITY	= 1,
			SKILL	= 2,
		}

		// この画面の基準サイズ
		protected const float BASE_UI_HEIGHT = 1138f;

		// 上下画面固定のUI
		[SerializeField] protected UIWidget fixUI;

		// 左右にスワイプするUI
		[SerializeField] protected UIWidget movableUI;

		// 属性背景ライン
		[SerializeField] protected List<UIWidget> baseSprites;

		[SerializeField] protected WinnerCardContent leaderCard;
		[SerializeField] protected Home.Tower.WinnerCardContent deckCard1;
		[SerializeField] protected Home.Tower.WinnerCardContent deckCard2;
		[SerializeField] protected Home.Tower.WinnerCardContent deckCard3;
		[SerializeField] protected UILabel				userName;	/// <summary>registered user name</summary>
		[SerializeField] protected UILabel				stageScore;	/// <summary>The creator rank and score</summary>
		[SerializeField] protected UISprite				gradeIcon;		/// <summary>The creator icon</summary>
		[SerializeField] protected UISprite				leaderColorBase;	/// <summary>The leader color base.</summary>
		[SerializeField] protected DalnomexButtonBase		typeChangeBtn;	/// <summary>Strenth type change button</summary>
		[SerializeField] protected UISprite				supporterIcon;	/// <summary>助っ人アイコン</summary>

		protected DeckContentType			contentType;

		public override SelectState selectState
		{
			get
			{
				return SelectState.WINNER_DECK;
			}
		}

		public override bool enableCommonMenu
		{
			get
			{
				return false;
			}
		}

		public override string commonTitle
		{
			get
			{
				return string.Empty;
			}
		}
		
		// --------------------------------------------------------
		// Public Method
		// --------------------------------------------------------

		#region Public Method

		protected override void OnStart()
		{
			// 画面の縦横比に合わせて調整
			// （はみ出した左右の部分は見えないように、supportUIでマスクする）
			var screenSize = ScreenManager.ScreenSize;
			// Scale follows the height only: on a screen 2276 pixels high the rate is 2, so both
			// layers are drawn at double size.
			var rate = screenSize.y / BASE_UI_HEIGHT;
			var scale = new Vector3( rate, rate, 1f );
			fixUI.transform.localScale = scale;
			movableUI.transform.localScale = scale;

			// スワイプで横に動く背景を、画面の大きさによって左右に広げる
			var width = Mathf.FloorToInt( ScreenManager.ScreenSize.x / rate );
			baseSprites.ForEach( ui => ui.width = width );

			// 切り替えボタン
			typeChangeBtn.onClick = _OnClickTypeChangeButton;
		}
		
		public override IEnumerator SetupStart()
		{
			SetBusy( true );

			// 初期設定
			var winnerDeck = battleSettingDisplay.selectedWinnerDeck.winner;
			// Members 0 to 3 fill the leader and the three deck slots, each read with the deck's
			// isSupporter flag.
			leaderCard.Setup( winnerDeck.GetMember(0,winnerDeck.isSupporter) );
			leaderCard.OpenSkillPopup = battleSettingDisplay.skillPopup.Show;
			leaderCard.MoveCardDetail = OnLongTapCard;
			deckCard1.Setup( winnerDeck.GetMember(1,winnerDeck.isSupporter) );
			deckCard1.OpenSkillPopup = battleSettingDisplay.skillPopup.Show;
			deckCard1.MoveCardDetail = OnLongTapCard;
			deckCard2.Setup( winnerDeck.GetMember(2,winnerDeck.isSupporter) );
			deckCard2.OpenSkillPopup = battleSettingDisplay.skillPopup.Show;
			deckCard2.MoveCardDetail = OnLongTapCard;
			deckCard3.Setup( winnerDeck.GetMember(3,winnerDeck.isSupporter) );
			deckCard3.OpenSkillPopup = battleSettingDisplay.skillPopup.Show;
			deckCard3.MoveCardDetail = OnLongTapCard;

			// The supporter icon is optional in the layout and is shown only for supporter decks.
			if( supporterIcon != null )
			{
				supporterIcon.gameObject.SetActive( winnerDeck.isSupporter );
			}

			SetWinnerStatus();
			// Empty here; a subclass can override it to log the view.
			SendWinnerDeckActionLog();
			yield return null;
		}

		public override void SetupComplete()
		{
			SetBusy (false);
		}

		public override void EndTaskStart()
		{
			SetBusy (true);
		}

		protected override void SetBusy(bool isBusy)
		{
			base.SetBusy(isBusy);
			// Keeps the type-change button from taking taps while busy.
			typeChangeBtn.enabledCollider = !isBusy;
		}

		/// <summary>クリエイター情報の表示</summary>
		protected virtual void SetWinnerStatus()
		{
			var winnerDeck = battleSettingDisplay.selectedWinnerDeck.winner;

			userName.text = winnerDeck.userName;
			userName.MakePixelPerfect();
				
			// 状態に応じて見出しを切り替える
			var stageInfo = DalnomexDataManager.GetMaster().GetStageInfo( battleSettingDisplay.selectedStageId );
			var scoreStr = Localize.Get("tower.score.value", TalsaRa.Utility.ConvertCommaNumberString( winnerDeck.score ) );
			switch( stageInfo.questType )
			{
			case GameEnum.StageQuestType.TOWER:
				stageScore.text = Localize.Get( "tower.stage_score.label" ) + " " + Localize.Get( "tower.score.value", winnerDeck.score );
				break;

			case GameEnum.StageQuestType.BIG_BOSS:
				stageScore.text = Localize.Get( "home.bigboss.result_popup.damage" ) + " " + scoreStr;
				break;

			default:
				stageScore.text = Localize.Get("home.quest_result.score_result.label") + " " + scoreStr;
				break;
			}
			stageScore.MakePixelPerfect();

			gradeIcon.spriteName =  GameEnumExtend.GetSpriteName( winnerDeck.grade );

			// The leader colour reads member 0 with false rather than the deck's isSupporter flag.
			var leaderInfo = winnerDeck.GetMember(0, false);
			leaderColorBase.color = GameDefine.ATTRIBUTE_COLOR[leaderInfo.main.card.masterCard.attribute];
		}

		protected IEnumerator ChangeDeckView()
		{
			// ステータス部分
			Sequence hideSeq = DOTween.Sequence();
			// All four hide animations run together, view modes switch only after they finish, and
			// then the show animations run together before busy clears.
			hideSeq.Join(leaderCard.GetHideSlotAnimation());
			hideSeq.Join(deckCard1.GetHideSlotAnimation());
			hideSeq.Join(deckCard2.GetHideSlotAnimation());
			hideSeq.Join(deckCard3.GetHideSlotAnimation());
			yield return hideSeq.Play().WaitForCompletion();
			leaderCard.ChangeSlotViewMode();
			deckCard1.ChangeSlotViewMode();
			deckCard2.ChangeSlotViewMode();
			deckCard3.ChangeSlotViewMode();

			Sequence showSeq = DOTween.Sequence();
			showSeq.Join(leaderCard.GetShowSlotAnimation());
			showSeq.Join(deckCard1.GetShowSlotAnimation());
			showSeq.Join(deckCard2.GetShowSlotAnimation());
			showSeq.Join(deckCard3.GetShowSlotAnimation());
			yield return showSeq.Play().WaitForCompletion();
			SetBusy(false);
		}
		
		protected virtual void SendWinnerDeckActionLog()
		{
		}

		#endregion

		// -------------------------------------------------------
		// Private Methods
		// --------------------------------------------------------
		#region Private Methods

		private void _OnClickTypeChangeButton()
		{
			if( !IsActionEnabled ) return;
			SetBusy( true );

			StartCoroutine( ChangeDeckView() );
		}
		
		private void OnLongTapCard( Network.CardInfo card, List<int> skills, int level, int phase )
		{
			if( !IsActionEnabled ) return;

			SetBusy( true );

			// 現在の設定情報を再取得
			var param = battleSettingDisplay.CreateCurrentData( battleSettingDisplay.returnType );
			Home.Card.ToCardDetailParameter data = null;
			data = new Home.Card.ToCardDetailParameter( CardDetail.CardDetailModuleParameter.CreateOthersCardParam( card, skills, level, phase ) );
			data.returnParam = param;
			battleSettingDisplay.homeManager.SwitchDisplayBlack( HomeSceneManager.DisplayState.CARD_DETAIL, data );
		}

		#endregion
	}

	/// <summary>チーム情報</summary>
	public class WinnerDeckParam
	{
		public Network.TowerWinnerInfo winner;		/// <summary>対象プレイヤー</summary>
		/// <summary>
		/// Records which list, recent or high score, the entry was picked from.
		/// </summary>
		public BattleStageInfo.StageInfoType winnerType;	/// <summary>対象プレイヤーの区分</summary>

		public WinnerDeckParam( Network.TowerWinnerInfo winner, BattleStageInfo.StageInfoType type )
		{
			this.winner		= winner;
			this.winnerType	= type;
		}
	}
}
