namespace Network
{
	/// <summary>
	/// The values cards are sorted by, worked out once per card. A master card (no user card) sorts
	/// as level 1 with no get time.
	/// </summary>
	public class CardSortKey
	{
		public CardSortKey(UserCardInfo card)
		{
			Set(card.masterCard, card.level, card.create, card.GetParameter());
		}

		public CardSortKey(CardInfo card)
		{
			Set(card, 1, 0, card.GetParameter(1));
		}

		public CardSortKey(CardSortKey key)
		{
			level = key.level;
			create = key.create;
			rarity = key.rarity;
			health = key.health;
			attack = key.attack;
			defense = key.defense;
			totalParameter = key.totalParameter;
			characterSequence = key.characterSequence;
			cardSequence = key.cardSequence;
			enhanceExp = key.enhanceExp;
		}

		private void Set(CardInfo master, int level, ulong create, ParameterInfo parameter)
		{
			this.level = level;
			this.create = create;
			rarity = master.rarity;
			health = parameter.health;
			attack = parameter.attack;
			defense = parameter.defense;
			totalParameter = parameter.total;
			characterSequence = master.character != null ? master.character.sequence : 0;
			cardSequence = master.sequence;
			enhanceExp = Home.Card.CardDisplayUtil.CalcGainEnhanceExp(rarity, level);
		}

		public int level { get; private set; }

		/// <summary>
		/// 取得日時
		/// </summary>
		public ulong create { get; private set; }

		public int rarity { get; private set; }
		public int health { get; private set; }
		public int attack { get; private set; }
		public int defense { get; private set; }
		public int totalParameter { get; private set; }

		/// <summary>
		/// キャラクターの表示順
		/// </summary>
		public int characterSequence { get; private set; }

		/// <summary>
		/// カード番号の順
		/// </summary>
		public int cardSequence { get; private set; }

		/// <summary>
		/// 強化素材にしたときに得られる経験値
		/// </summary>
		public int enhanceExp { get; private set; }
	}
}
