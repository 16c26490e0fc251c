/*
 * Runs the arena rival selection screen. On enable it wires the view's row and refresh callbacks,
 * takes a saved rival list from the incoming parameter if there is one, and otherwise asks the
 * server for GameDefine.ARENA_RIVAL_COUNT rivals. It then computes a gain-up level border from the
 * player's current deck and wraps each rival in an ArenaRivalListVirtualCell for the view. Tapping
 * a row moves to the confirm screen; long-pressing a card moves to card detail with the rival list
 * stored in the return parameter, so coming back reuses it instead of fetching again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;
using Network;
using GameEnum;
using Dalnomex.Api;
using Home.CardDetail;

namespace Home
{
	/// <summary>
	/// アリーナの対戦相手表示クラス
	/// </summary>
	public class ArenaRivalDisplay : HomeDisplayBase
	{
		#region Serialize

		/// <summary>
		/// アリーナ対戦相手表示用のView
		/// </summary>
		[SerializeField]
		private ArenaRivalView _arenaRivalView;

		#endregion

		#region Properties / Fields

		/// <summary>
		/// 入力データのセル
		/// </summary>
		private List<ListVirtualCellBase> _inputCells;

		/// <summary>
		/// リストのデータ
		/// </summary>
		private List<ArenaRivalInfo> _rivalList;

		/// <summary>
		/// 現在選択されているデッキ情報
		/// </summary>
		private UserDeckInfo _currentDeck;

		/// <summary>
		/// 現在選択されているデッキタイプ
		/// </summary>
		private DeckType _currentDeckType;

		/// <summary>
		/// ゲイン・アップ達成の基準となる総カードレベル
		/// </summary>
		private int _gainUpTotalLevelBorder;

		#endregion

		#region HomeDisplayBase

		/// <summary>
		/// Start
		/// </summary>
		public override void OnStart()
		{
			// Registers for ARENA_RIVAL and starts hidden until the scene manager shows it.
			RegisterScene(HomeSceneManager.DisplayState.ARENA_RIVAL);
			SetActive(false);
		}

		/// <summary>
		/// 起動時処理
		/// </summary>
		protected override IEnumerator OnHomeEnableStartCoroutine()
		{
			// The click action must be set before GetRivalCoroutine reaches the view's first
			// SetView, because the view hands it to each row when the rows are created.
			_arenaRivalView.SetCellClickAction(CellClickAction);
			_arenaRivalView.SetUpdateButtonClickAction(() =>
			{
				// The refresh button always refetches and passes isUpdate, so the view keeps its
				// existing rows.
				StartCoroutine(GetRivalCoroutine(true));
			});

			// Reset first so a list from an earlier visit is not reused when no parameter is
			// passed.
			_rivalList = null;
			var param = Parameter.parameter as ArenaRivalListParameter;
			if (param != null)
			{
				_rivalList = param.RivalList;
			}

			yield return StartCoroutine(GetRivalCoroutine());
		}
		#endregion

		#region Public Method

		/// <summary>
		/// 対戦相手確認画面への遷移
		/// </summary>
		public void CellClickAction(ArenaRivalListVirtualCell cell)
		{
			ArenaRivalParameter param = new ArenaRivalParameter();
			param.RivalInfo = cell.info;
			manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.ARENA_CONFIRM, param);
		}

		#endregion

		#region Private Method

		/// <summary>
		/// 対戦相手リスト取得
		/// </summary>
		/// <param name="isUpdate">リストを更新するか</param>
		private IEnumerator GetRivalCoroutine(bool isUpdate = false)
		{
			// Fetches when nothing was restored, or on refresh.
			if ((_rivalList == null) || isUpdate)
			{
				// 対戦相手リスト取得
				ArenaGetRivalsConnection connection = new ArenaGetRivalsConnection(
					GameDefine.ARENA_RIVAL_COUNT,
					(ArenaGetRivalsResponseDto dto) =>
				{
					// Returning false on a missing response leaves _rivalList as it was, so a
					// failed refresh keeps the previous rivals.
					if (dto == null || dto.rivals == null) { return false; }

					_rivalList = new List<ArenaRivalInfo>();
					foreach (var rivals in dto.rivals)
					{
						_rivalList.Add(new ArenaRivalInfo(rivals));
					}
					return true;
				});

				yield return connection;
			}

			// Recomputed on every call, so a deck change between visits is reflected.
			_gainUpTotalLevelBorder = CalcGainUpTotalLevelBorder();
			// If the first fetch gave no list, the view is left untouched.
			if (_rivalList != null)
			{
				_inputCells = new List<ListVirtualCellBase>();
				// Rows are indexed in the order the list holds them.
				int index = 0;
				foreach (ArenaRivalInfo one in _rivalList)
				{
					_inputCells.Add(
							new ArenaRivalListVirtualCell(
							index,          // Index(内部ソート用)
							one,            // 情報
							_gainUpTotalLevelBorder, // ゲイン・アップ達成の基準となる総カードレベル
							SelectCardDetail));     // ロングプレス時処理
					index++;
				}

				_arenaRivalView.SetView(_inputCells, isUpdate);
			}

			yield return 0;
		}

		/// <summary>
		/// ゲイン・アップ達成の基準となる総カードレベルを計算する
		/// </summary>
		private int CalcGainUpTotalLevelBorder()
		{
			Dictionary<DeckType, UserDeckInfo> deckDic = DalnomexDataManager.GetUser().GetUserDecks().userDecks;
			this._currentDeck = null;
			this._currentDeck = Utility.GetSafe(deckDic, DalnomexDataManager.CurrentUserDeck);

			int totalLevel = 0;
			int cardCount = 0;
			// Counts every main and sub card of the current deck; the deck must be found, since
			// _currentDeck is read without a check.
			for (int i = 0; i < _currentDeck.cards.Count; ++i)
			{
				totalLevel += _currentDeck.cards[i].main.level;
				cardCount++;
				for (int j = 0; j < _currentDeck.cards[i].sub.Count; ++j)
				{
					totalLevel += _currentDeck.cards[i].sub[j].level;
					cardCount++;
				}
			}

			// Total level minus GAIN_UP_LEVEL_MARGIN per card, never below 1; were the margin 10,
			// a 16-card deck totalling 800 levels gives 800 - 160 = 640.
			return Mathf.Max(totalLevel - (cardCount * GameDefine.GAIN_UP_LEVEL_MARGIN), 1);
		}

		/// <summary>
		/// カード詳細画面に遷移する
		/// </summary>
		/// <param name="userCard">指定ユーザーカード情報</param>
		private void SelectCardDetail(UserCardInfo userCard)
		{
			// 復帰用のパラメータを作成
			ArenaRivalListParameter arenaRivalListParameter = new ArenaRivalListParameter();
			// A copy, so the return parameter holds its own list.
			arenaRivalListParameter.RivalList = new List<ArenaRivalInfo>(_rivalList);

			// 遷移用のパラメータをセット
			Home.Card.ToCardDetailParameter param = new Home.Card.ToCardDetailParameter(
				CardDetailModuleParameter.CreateSupporterCardParam(userCard)
				);
			// Handed back when returning from card detail, where OnHomeEnableStartCoroutine picks
			// the list up and skips the fetch.
			param.returnParam = arenaRivalListParameter;
			manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_DETAIL, param);
		}
		#endregion
	}

	/// <summary>
	/// アリーナ対戦相手確認画面に渡すパラメータ
	/// </summary>
	public class ArenaRivalParameter : IDisplayChangeParameter
	{
		/// <summary>
		/// 対戦相手情報
		/// </summary>
		public ArenaRivalInfo RivalInfo { set; get; }
	}
}
