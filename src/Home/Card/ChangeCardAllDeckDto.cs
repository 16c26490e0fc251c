/*
 * Wraps each user deck in an editable dto keyed by deck type and keeps the highest deck type,
 * which bounds flicking between decks.
 */
using System.Collections.Generic;
using Network;

namespace Home.Card
{
	public class ChangeCardAllDeckDto
	{
		public Dictionary<GameEnum.DeckType, ChangeCardDeckDto> decks { get; set; }
		public GameEnum.DeckType maxDeckType { get; private set; }

		public ChangeCardAllDeckDto(UserAllDecksInfo userDecks)
		{
			decks = new Dictionary<GameEnum.DeckType, ChangeCardDeckDto>();

			foreach (KeyValuePair<GameEnum.DeckType, UserDeckInfo> pair in userDecks.userDecks)
			{
				decks.Add(pair.Key, new ChangeCardDeckDto(pair.Key, pair.Value));
			}

			maxDeckType = userDecks.maxDeckType;
		}
	}
}
