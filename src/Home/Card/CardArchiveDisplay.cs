/*
 * Shows the card album. The list holds every master card except evolution cards and cards whose
 * start time has not yet come. It can be narrowed to cards in the user's album and is sorted by
 * card number, ascending, by default. On enable, the album is fetched only if it is not already
 * cached, and then the owned/total count is shown. The "owned only" toggle rebuilds the list.
 * Tapping or long-pressing a card opens the card detail display, carrying the scroll position so
 * the list can return to the same place.
 */
namespace Home.Card
{
	using System.Collections;
	using System.Collections.Generic;

	using UnityEngine;
	using TalsaRa;
	using Dalnomex.Api;
	using Network;
	using System.Collections.ObjectModel;

	public class CardArchiveDisplay : CardDisplayBase {

		[SerializeField]
		UILabel haveMemberValue;

		[SerializeField]
		UISprite listTopBorder;

		[SerializeField]
		UISprite listBottomBorder;

		[SerializeField]
		CheckButtonBase onlyGetButton;

		bool onlyGet;


		#region public method

		/// <summary>
		/// 初期化
		/// </summary>
		public override void OnStart() {
			onlyGetButton.callback = OnTapOnlyGetButton;
			onlyGetButton.SetStatus(false);
			RegisterScene(HomeSceneManager.DisplayState.CARD_ARCHIVE);

			// The list area is sized from the absolute values of the top border's bottom anchor
			// and the bottom border's top anchor.
			var sizeChanger = new ListAreaSizeChanger(
				Mathf.Abs(listTopBorder.bottomAnchor.absolute),
				Mathf.Abs(listBottomBorder.topAnchor.absolute),
				29, 29);

			sizeChanger.ApplyTo(listDragArea);

			this.SetActive(false);
		}

		/// <returns>The display state.</returns>
		protected override HomeSceneManager.DisplayState GetDisplayState() {
			return HomeSceneManager.DisplayState.CARD_ARCHIVE;
		}

		#endregion

		/// <returns>The card cnable start coroutine.</returns>
		protected override IEnumerator OnCardEnableStartCoroutine() {
			// The album is requested only when the user has none cached. The callback reports
			// success only for a non-null response.
			if (DalnomexDataManager.GetUser().GetUserAlbum() == null)
			{
				UserAlbumConnection albumConnection =  new UserAlbumConnection((UserAlbumResponseDto dto) => {
					return (dto != null);
				});
				yield return albumConnection; //カード図鑑取得
			}
			
			this.SetActive(true);
			// The total is the full master card count, including evolution and not-yet-started
			// cards, so it can exceed the number of entries in the list.
			this.haveMemberValue.text = DalnomexDataManager.GetUser().GetUserAlbum().cards.Count + "/" + DalnomexDataManager.GetMaster().cards.Count;
		}

		/// <summary>
		/// カード一覧を作成
		/// </summary>
		protected override void SetCardListTask() {
			//labelは情報開示がある場合はオフにする
			nothingLabelRoot.SetActive(virtualCards.Count == 0);
		}

		protected override void OnCardDisableStart()
		{
			// Clears the list on disable so stale cells are not shown the next time the display
			// opens.
			listDragArea.ListClear();
		}
		
		/// <summary>
		/// カード取得レスポンス完了
		/// </summary>
		protected override void OnCardEnableComplete()
		{
			nothingLabelRoot.SetActive(virtualCards.Count == 0);
			// Scrolling is switched on once the cards have loaded.
			listDragArea.ScrollEnable = true;
		}
		#region CardThumbView.IClickEventListener

		/// <param name="cell">Card info.</param>
		public override void LongPressCard(CardThumbVirtualCell cell)
		{
			SwitchDetailDisplay(cell);
		}
		
		/// <param name="cell">Cell.</param>
		public override void ClickCard(CardThumbVirtualCell cell) {
			SwitchDetailDisplay(cell);
		}

		private void SwitchDetailDisplay(CardThumbVirtualCell cell)
		{
			// Empty cells have no card. Tapping one does nothing and plays no sound.
			if(cell.card == null)
			{
				return;
			}
			
			// The current scroll position goes into returnParam so the detail screen can restore
			// the list when it comes back.
			var baseParam = new CardBaseParameter(this.ScrollPosition);
			var param = new ToCardDetailParameter(CardDetail.CardDetailModuleParameter.CreateAlbumCardParam (cell.card));
			param.returnParam = baseParam;
			this.manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_DETAIL, param);
			
			SoundManager.PlaySE (DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
		}
		#endregion
		/// <summary>
		/// カード一覧を取得する
		/// </summary>
		protected override void GetVirtualCards()
		{
			ReadOnlyCollection<CardInfo> cards;

			var withoutEvolutionRecipeCards = new List<CardInfo>();
			foreach(CardInfo cardInfo in DalnomexDataManager.GetMaster().cards)
			{
				// 進化カードは除く
				if (DalnomexDataManager.GetMaster().IsEvolutionCard(cardInfo.cardId) == true)
				{
					continue;
				}

				// start未設定or来ている開始日の物のみ表示する
				if (cardInfo.start == 0 || cardInfo.start <= DalnomexDataManager.GetTimeInfo().Now)
				{
					// A start value of 0 means no start time is set, and the card is always
					// listed.
					withoutEvolutionRecipeCards.Add(cardInfo);
				}
			}

			if (this.onlyGet == true)
			{
				// Owned-only mode keeps a card only if the user's album contains it, preserving
				// the master order before sorting.
				var userAlbum = DalnomexDataManager.GetUser().GetUserAlbum();
				var haveCards = new List<CardInfo>();
				foreach (CardInfo temp in withoutEvolutionRecipeCards)
				{
					if (userAlbum.Contains(temp) == true)
					{
						haveCards.Add(temp);
					}
				}
				cards = haveCards.AsReadOnly();
			}
			else
			{
				cards = withoutEvolutionRecipeCards.AsReadOnly();
			}

			// The chosen cards are filtered and sorted by the current sort parameter, then wrapped
			// as virtual cells for the list.
			virtualCards = CardDisplayUtil.CreateVirtualCells (CardDisplayUtil.FilterAndSortCards (cards, GetCardSortParameter ()));
		}

		/// <summary>
		/// カード絞り込みの「持っているカードのみ」ボタン
		/// </summary>
		/// <param name="button"></param>
		/// <param name="status"></param>
		void OnTapOnlyGetButton(CheckButtonBase button, bool status) {
			// Storing the flag before rebuilding matters, because GetVirtualCards reads it during
			// SetCardList.
			this.onlyGet = status;
			this.StartCoroutine(SetCardList(true));
		}
		/// <summary>
		/// 図鑑のデフォルトは番号順(昇順)
		/// </summary>
		protected override CardSortParameter CreateDefaultSortParameter()
		{
			CardSortParameter param = new CardSortParameter();
			param.cardSortType = CardSortParameter.CardSortType.NUMBER;
			param.sortOrder = CardSortParameter.SortOrder.ASC;
			return param;
		}
	}
}
