/*
 * Maps experience points to a rank level using the master rank-experience table, then derives that
 * level's threshold range and fractional progress from it.
 */
using System;

public class RankExpDefine
{
	public RankExpDefine()
	{
	}

	public static int GetMaxLevel()
	{
		return DalnomexDataManager.GetMaster().GetRankExpTable().Count;
	}

	/// <summary>
	/// Returns the index of the first threshold above exp, or Count once past the last one: with
	/// table [0,100,250], exp 120 gives 2.
	/// </summary>
	public static int GetLevel(int exp)
	{
		var RankExp = DalnomexDataManager.GetMaster().GetRankExpTable();
        for (var i = 0; i < RankExp.Count; ++i)
        {
            if (RankExp[i] > exp) return i;
		}
        return RankExp.Count;
	}

	public static float GetLevelProgress(int exp)
	{
		Tuple<int,int> target = RankExpDefine.GetLevelMinMax(RankExpDefine.GetLevel(exp));
        return RankExpDefine.CalcProgress(target.Item1,target.Item2,exp);
	}

	public static float CalcProgress(int min, int max, int current)
	{
		// At the top level min equals max, so this early return also avoids dividing by zero;
		// level 2 with exp 120 gives (120-100)/(250-100) ≈ 0.13.
		if(current >= max)
			return 1.0f; 
		return (float)(current - min) / (float)(max - min);
	}

	public static Tuple<int,int> GetLevelMinMax(int level)
	{
		var RankExp = DalnomexDataManager.GetMaster().GetRankExpTable();

        if(RankExp.Count == level)
            return new Tuple<int, int>(RankExp[level - 1],RankExp[level - 1]);
        else
            return new Tuple<int, int>(RankExp[level - 1],RankExp[level]);
	}
}
