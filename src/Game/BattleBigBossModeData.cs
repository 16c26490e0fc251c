/*
 * Serializable settings for one big boss mode, with its remaining-turn counter.
 */
namespace Game
{
	[System.Serializable]
	public class BattleBigBossModeData
	{
		public BigBossMode mode;
		public int modeIndex;
		public int statusIndex;
		public int maxModeTurn;
		public int remainModeTurn;
		public string bgm;
	}
}
