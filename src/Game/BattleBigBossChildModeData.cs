/*
 * Serializable pairing of a big boss phase with a status index.
 */
namespace Game
{
	[System.Serializable]
	public class BattleBigBossChildModeData
	{
		public int targetBigBossPhase;
		public int statusIndex;
	}
}
