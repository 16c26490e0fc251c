/*
 * Bundles a tower winner with the info type it came from, as one parameter object.
 */
namespace Home.Tower
{
	public class WinnerDeckParam
	{
		public Network.TowerWinnerInfo winner;
		public TowerFloorInfoContent.TowerInfoType winnerType;
		public WinnerDeckParam(Network.TowerWinnerInfo winner, TowerFloorInfoContent.TowerInfoType type)
		{
			this.winner = winner;
			winnerType = type;
		}
	}
}
