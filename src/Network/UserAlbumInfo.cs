/*
 * Collects the card ids of the user's album from the response in order; a null response or card
 * list gives an empty album. Contains answers by a linear search of that id list.
 */
using System;
using System.Collections.Generic;
using Home;

namespace Network {
	public class UserAlbumInfo {
		public UserAlbumInfo(Dalnomex.Api.UserAlbumResponseDto dto) {
			this.cards = new List<string> ();
			if (dto != null && dto.album_cards != null) {
				foreach (Dalnomex.Api.UserAlbumAlbumCardsResponseData card in dto.album_cards) {
					this.cards.Add (card.card_id);
				}
			}
		}

		public List<string> cards { get; private set; }

		public bool Contains(CardInfo card) {
			return Contains (card.cardId);
		}

		public bool Contains(string cardId) {
			return this.cards.Contains (cardId);
		}
	}
}
