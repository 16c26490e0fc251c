/*
 * Comparison functions for sorting card lists, each built on CardSortKey fields. Every public
 * method passes its own key comparison to Sort, which applies the shared tie-breaks and the
 * direction.
 */
using System;
using Network;

/// <summary>
/// カードの並び替え比較
/// Each sort compares its own key first (ascending when isAsk, else descending), then breaks ties
/// the same way for every sort: rarity, level, get time, card number.
/// </summary>
public static class CardSortUtil
{
	private delegate int CardSortDelegate(CardSortKey a, CardSortKey b);

	public static int AttackSort(CardSortKey l, CardSortKey r, bool isAsk) { return Sort(CompareByAttack, l, r, isAsk); }
	public static int CharacterSequenceSort(CardSortKey l, CardSortKey r, bool isAsk) { return Sort(CompareByCharacterSequence, l, r, isAsk); }
	public static int DefenseSort(CardSortKey l, CardSortKey r, bool isAsk) { return Sort(CompareByDefense, l, r, isAsk); }
	public static int GetSort(CardSortKey l, CardSortKey r, bool isAsk) { return Sort(CompareByGet, l, r, isAsk); }
	public static int HealthSort(CardSortKey l, CardSortKey r, bool isAsk) { return Sort(CompareByHealth, l, r, isAsk); }
	public static int LevelSort(CardSortKey l, CardSortKey r, bool isAsk) { return Sort(CompareByLevel, l, r, isAsk); }
	public static int RarelitySort(CardSortKey l, CardSortKey r, bool isAsk) { return Sort(CompareByRarity, l, r, isAsk); }
	public static int CardSequenceSort(CardSortKey l, CardSortKey r, bool isAsk) { return Sort(CompareByCardSequence, l, r, isAsk); }
	public static int TotalParameterSort(CardSortKey l, CardSortKey r, bool isAsk) { return Sort(CompareByTotalParameter, l, r, isAsk); }

	private static int Sort(CardSortDelegate compare, CardSortKey l, CardSortKey r, bool isAsk)
	{
		// The direction multiplies the final result, tie-breaks included, so a descending sort
		// also reverses every tie-break.
		int order = isAsk ? 1 : -1;
		int result = compare(l, r);
		// For example, with isAsk false and equal attack, rarities 3 and 5 compare as -1, which
		// becomes 1, so the rarity 5 card comes first.
		if (result == 0) result = CompareByRarity(l, r);
		if (result == 0) result = CompareByLevel(l, r);
		if (result == 0) result = CompareByGet(l, r);
		// Cards equal on every key compare as 0, so their order is left to the sort algorithm.
		if (result == 0) result = CompareByCardSequence(l, r);
		return result * order;
	}

	private static int CompareByAttack(CardSortKey a, CardSortKey b) { return a.attack.CompareTo(b.attack); }
	private static int CompareByDefense(CardSortKey a, CardSortKey b) { return a.defense.CompareTo(b.defense); }
	private static int CompareByHealth(CardSortKey a, CardSortKey b) { return a.health.CompareTo(b.health); }
	private static int CompareByTotalParameter(CardSortKey a, CardSortKey b) { return a.totalParameter.CompareTo(b.totalParameter); }
	private static int CompareByLevel(CardSortKey a, CardSortKey b) { return a.level.CompareTo(b.level); }
	private static int CompareByRarity(CardSortKey a, CardSortKey b) { return a.rarity.CompareTo(b.rarity); }
	/// <summary>
	/// Get time is compared by the create field.
	/// </summary>
	private static int CompareByGet(CardSortKey a, CardSortKey b) { return a.create.CompareTo(b.create); }
	private static int CompareByCharacterSequence(CardSortKey a, CardSortKey b) { return a.characterSequence.CompareTo(b.characterSequence); }
	private static int CompareByCardSequence(CardSortKey a, CardSortKey b) { return a.cardSequence.CompareTo(b.cardSequence); }
}
