/*
 * Turns intimacy experience into a level and level bounds, using the single ascending threshold
 * table from master data, in the same way as CardExpDefine.
 */
using System;

/// <summary>
/// キャラクター親密度のレベルと値の対応. 親密度の経験値テーブル(マスター)を引く.
/// RankExpDefineと同じ読み方をする.
/// </summary>
public class CharacterExpDefine
{
	public CharacterExpDefine()
	{
	}

	public static int GetLevel(int exp)
	{
		var intimacyExp = DalnomexDataManager.GetMaster().GetIntimacyExpTable();
		for (var i = 0; i < intimacyExp.Count; ++i)
		{
			// For example, a table of [0,50,150] with exp 60 gives level 2, and exp 150 or more
			// gives 3.
			if (intimacyExp[i] > exp) return i;
		}
		return intimacyExp.Count;
	}

	public static Tuple<int,int> GetLevelMinMax(int level)
	{
		var intimacyExp = DalnomexDataManager.GetMaster().GetIntimacyExpTable();

		if(intimacyExp.Count == level)
			return new Tuple<int, int>(intimacyExp[level - 1], intimacyExp[level - 1]);
		else
			return new Tuple<int, int>(intimacyExp[level - 1], intimacyExp[level]);
	}
}
