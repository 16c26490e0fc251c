/*
 * Holds the sort type, sort order and three on/off filter tables (attribute, rarity, character)
 * used to narrow and order card lists. Filter keeps a card only when its rarity and attribute
 * flags are true and its character is not switched off. Sort copies the list and orders it with
 * CardCompare, which picks one CardSortUtil comparison from cardSortType and passes true as the
 * ascending flag only for ASC. Each public method has one overload for owned cards (UserCardInfo,
 * read through masterCard) and one for master cards (CardInfo). CreateClone and Equals let a
 * caller edit a copy and then check whether it differs from the original.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

/// <summary>
/// カードの並び順に必要なパラメータを管理するクラスです
/// </summary>
public class CardSortParameter
{
	/// <summary>
	/// A fresh instance sorts by rarity in descending order.
	/// </summary>
	public CardSortType cardSortType = CardSortType.RARE;
	public SortOrder sortOrder = SortOrder.DESC;

	/// <summary>
	/// Each filter maps a value to whether cards with that value stay in the list; false hides
	/// them.
	/// </summary>
	public Dictionary<GameEnum.Attribute, bool> attributeFilter { get; set; }
	public Dictionary<int, bool> rareFilter { get; set; }
	public Dictionary<string, bool> charaFilter { get; set; }

	public CardSortParameter()
	{
		// Every listed attribute and the rarities 1 to 4 start enabled, so a new instance hides
		// nothing for those values.
		attributeFilter = new Dictionary<GameEnum.Attribute, bool>()
		{
			{ GameEnum.Attribute.RED, true },
			{ GameEnum.Attribute.BLUE, true },
			{ GameEnum.Attribute.GREEN, true },
			{ GameEnum.Attribute.BLACK, true },
			{ GameEnum.Attribute.WHITE, true }
		};

		rareFilter = new Dictionary<int, bool>()
		{
			{ 1, true },
			{ 2, true },
			{ 3, true },
			{ 4, true }
		};

		charaFilter = new Dictionary<string, bool>();
		// Character keys are read from the master data when the instance is built, so the master
		// must already be loaded. A character missing from the table passes Filter.
		foreach (Network.CharacterInfo characterInfo in DalnomexDataManager.GetMaster().characterList)
		{
			charaFilter[characterInfo.characterId] = true;
		}
	}

	/// <summary>
	/// カードにフィルターを適用して返します
	/// </summary>
	/// <param name="cards">ソートの対象. 自分以外のカードは不要</param>
	public ReadOnlyCollection<Network.UserCardInfo> Filter(ReadOnlyCollection<Network.UserCardInfo> cards)
	{
		List<Network.UserCardInfo> cardList = new List<Network.UserCardInfo>();

		foreach (Network.UserCardInfo card in cards)
		{
			// The rarity and attribute indexers throw KeyNotFoundException for a value missing
			// from the tables, e.g. a rarity of 5. The character lookup uses TryGetValue, so an
			// unknown character still passes.
			if (!rareFilter[card.masterCard.rarity]) continue;
			if (!attributeFilter[card.masterCard.attribute]) continue;
			bool isCharaFlag;
			if (charaFilter.TryGetValue(card.masterCard.characterId, out isCharaFlag) && !isCharaFlag) continue;
			cardList.Add(card);
		}

		// The result is a new list; the input collection is not changed.
		return cardList.AsReadOnly();
	}

	/// <summary>
	/// Same rules as the owned-card overload, reading rarity, attribute and character directly from
	/// the master card.
	/// </summary>
	public ReadOnlyCollection<Network.CardInfo> Filter(ReadOnlyCollection<Network.CardInfo> cards)
	{
		List<Network.CardInfo> cardList = new List<Network.CardInfo>();

		foreach (Network.CardInfo card in cards)
		{
			if (!rareFilter[card.rarity]) continue;
			if (!attributeFilter[card.attribute]) continue;
			bool isCharaFlag;
			if (charaFilter.TryGetValue(card.characterId, out isCharaFlag) && !isCharaFlag) continue;
			cardList.Add(card);
		}

		return cardList.AsReadOnly();
	}

	/// <summary>
	/// 指定されたカードを並び替えます
	/// </summary>
	public ReadOnlyCollection<Network.UserCardInfo> Sort(ReadOnlyCollection<Network.UserCardInfo> cards)
	{
		// Sorting a copy leaves the caller's collection untouched. List.Sort is not stable, so
		// cards the comparer calls equal may change their relative order.
		List<Network.UserCardInfo> sorted = new List<Network.UserCardInfo>(cards);
		sorted.Sort((left, right) => { return CardCompare(this, left, right); });
		return sorted.AsReadOnly();
	}

	/// <summary>
	/// Cardオブジェクトを並び替えます
	/// </summary>
	public ReadOnlyCollection<Network.CardInfo> Sort(ReadOnlyCollection<Network.CardInfo> cards)
	{
		List<Network.CardInfo> sorted = new List<Network.CardInfo>(cards);
		sorted.Sort((left, right) => { return CardCompare(this, left, right); });
		return sorted.AsReadOnly();
	}

	/// <summary>
	/// A null parameter falls back to a new default instance (rarity, descending). A null card
	/// sorts after any non-null card.
	/// </summary>
	public static int CardCompare(CardSortParameter sortParam, Network.UserCardInfo left, Network.UserCardInfo right)
	{
		if (sortParam == null) sortParam = new CardSortParameter();
		if (left == null) return 1;
		if (right == null) return -1;

		Network.CardSortKey lkey = left.sortKey;
		Network.CardSortKey rkey = right.sortKey;
		// Only ASC gives true; DESC gives false.
		bool isAsk = (sortParam.sortOrder == SortOrder.ASC) ? true : false;

		return CardCompare(sortParam, lkey, rkey, isAsk);
	}

	public static int CardCompare(CardSortParameter sortParam, Network.CardInfo left, Network.CardInfo right)
	{
		if (sortParam == null) sortParam = new CardSortParameter();
		if (left == null) return 1;
		if (right == null) return -1;

		Network.CardSortKey lkey = left.sortKey;
		Network.CardSortKey rkey = right.sortKey;
		bool isAsk = (sortParam.sortOrder == SortOrder.ASC) ? true : false;

		return CardCompare(sortParam, lkey, rkey, isAsk);
	}

	/// <summary>
	/// Each enum value maps to one CardSortUtil comparer over the precomputed sort keys. A value
	/// outside the switch leaves 0, so every pair would count as equal.
	/// </summary>
	private static int CardCompare(CardSortParameter sortParam, Network.CardSortKey lkey, Network.CardSortKey rkey, bool isAsk)
	{
		int tmp = 0;

		switch (sortParam.cardSortType)
		{
			case CardSortType.ATTACK:
				tmp = CardSortUtil.AttackSort(lkey, rkey, isAsk);
				break;

			case CardSortType.CHARA:
				tmp = CardSortUtil.CharacterSequenceSort(lkey, rkey, isAsk);
				break;

			case CardSortType.DEFENSE:
				tmp = CardSortUtil.DefenseSort(lkey, rkey, isAsk);
				break;

			case CardSortType.GET:
				tmp = CardSortUtil.GetSort(lkey, rkey, isAsk);
				break;

			case CardSortType.HEALTH:
				tmp = CardSortUtil.HealthSort(lkey, rkey, isAsk);
				break;

			case CardSortType.LV:
				tmp = CardSortUtil.LevelSort(lkey, rkey, isAsk);
				break;

			case CardSortType.RARE:
				tmp = CardSortUtil.RarelitySort(lkey, rkey, isAsk);
				break;

			case CardSortType.NUMBER:
				tmp = CardSortUtil.CardSequenceSort(lkey, rkey, isAsk);
				break;

			case CardSortType.PARAMETER:
				tmp = CardSortUtil.TotalParameterSort(lkey, rkey, isAsk);
				break;
		}

		return tmp;
	}

	/// <summary>
	/// The constructor fills its own tables from master data first, and the copies then replace
	/// them. Each clone therefore owns separate dictionaries, and editing one does not change the
	/// other.
	/// </summary>
	public CardSortParameter CreateClone()
	{
		CardSortParameter clone = new CardSortParameter();
		clone.cardSortType = this.cardSortType;
		clone.charaFilter = new Dictionary<string, bool>(this.charaFilter);
		clone.rareFilter = new Dictionary<int, bool>(this.rareFilter);
		clone.attributeFilter = new Dictionary<GameEnum.Attribute, bool>(this.attributeFilter);
		clone.sortOrder = this.sortOrder;
		return clone;
	}

	/// <summary>
	/// Two parameters are equal when type, order and every filter flag match. For attributes and
	/// rarities only this instance's keys are checked, and a key missing from target counts as a
	/// difference. Characters also need equal entry counts.
	/// </summary>
	public override bool Equals(object obj)
	{
		CardSortParameter target = obj as CardSortParameter;
		if (target == null) return false;

		if (this.cardSortType != target.cardSortType) return false;
		if (this.sortOrder != target.sortOrder) return false;

		foreach (KeyValuePair<GameEnum.Attribute, bool> pair in attributeFilter)
		{
			bool isAttributeFlag = true;
			// The flag ends up true, meaning a mismatch, when the key is missing or the values
			// differ. Example: this RED=true against target RED=false returns false.
			if (target.attributeFilter.TryGetValue(pair.Key, out isAttributeFlag))
				isAttributeFlag = isAttributeFlag == pair.Value ? false : true;
			if (isAttributeFlag) return false;
		}
		foreach (KeyValuePair<int, bool> pair in rareFilter)
		{
			bool isRare = true;
			if (target.rareFilter.TryGetValue(pair.Key, out isRare))
				isRare = isRare == pair.Value ? false : true;
			if (isRare) return false;
		}
		if (this.charaFilter.Count != target.charaFilter.Count) return false;
		foreach (KeyValuePair<string, bool> pair in charaFilter)
		{
			bool isChara = true;
			if (target.charaFilter.TryGetValue(pair.Key, out isChara))
				isChara = isChara == pair.Value ? false : true;
			if (isChara) return false;
		}
		return true;
	}

	public enum CardSortType
	{
		LV,
		GET,
		RARE,
		HEALTH,
		ATTACK,
		DEFENSE,
		CHARA,
		NUMBER,
		PARAMETER = 90,
	}

	public enum SortOrder
	{
		ASC,
		DESC
	}
}
