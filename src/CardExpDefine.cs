/*
 * Turns card experience into a level and level bounds, using the ascending experience thresholds
 * that master data holds for the card's rarity.
 */
using System;

/// <summary>
/// カードのレベルと経験値の対応. レア度ごとの経験値テーブル(マスター)を引く.
/// RankExpDefineと同じ読み方をする.
/// </summary>
public class CardExpDefine
{
	public CardExpDefine()
	{
	}

	public static int GetLevel(int rarity, int exp)
	{
		var cardExp = DalnomexDataManager.GetMaster().GetCardExpTable(rarity);
		for (var i = 0; i < cardExp.Count; ++i)
		{
			// The level is the index of the first threshold above exp. With a table of
			// [0,100,300], exp 150 gives level 2, and exp 300 or more gives 3, the maximum.
			if (cardExp[i] > exp) return i;
		}
		return cardExp.Count;
	}

	public static int GetLevel(Network.CardInfo card, int exp)
	{
		return GetLevel(card.rarity, exp);
	}

	public static float GetLevelProgress(int rarity, int exp)
	{
		Tuple<int,int> target = CardExpDefine.GetLevelMinMax(rarity, CardExpDefine.GetLevel(rarity, exp));
		return RankExpDefine.CalcProgress(target.Item1, target.Item2, exp);
	}

	/// <summary>
	/// 最大レベルでは次の閾値がないので、最小・最大とも最後の値になる.
	/// </summary>
	public static Tuple<int,int> GetLevelMinMax(int rarity, int level)
	{
		var cardExp = DalnomexDataManager.GetMaster().GetCardExpTable(rarity);

		// With the same table, level 2 gives (100,300) and level 3 gives (300,300).
		if(cardExp.Count == level)
			return new Tuple<int, int>(cardExp[level - 1], cardExp[level - 1]);
		else
			return new Tuple<int, int>(cardExp[level - 1], cardExp[level]);
	}

	public static Tuple<int,int> GetLevelMinMax(Network.CardInfo card, int level)
	{
		return GetLevelMinMax(card.rarity, level);
	}
}
