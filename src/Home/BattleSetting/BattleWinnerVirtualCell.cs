/*
 * Holds one winner row's index, winner, stage and best-score flag; the flag decides the row size
 * that the real cell uses for its height.
 */
using UnityEngine;

namespace Home.BattleSetting
{
	public class BattleWinnerVirtualCell : TalsaRa.ListVirtualCellBase
	{
		private readonly Vector2 NORMAL_CELL_SIZE = new Vector2( 580, 110 );
		private readonly Vector2 SCORE_CELL_SIZE = new Vector2( 580, 134 );

		public BattleWinnerVirtualCell()
		{
			// Index -1 and no winner or stage mark an empty cell.
			Index = -1;
			hasBestScore = false;
		}

		public BattleWinnerVirtualCell( int idx, Network.TowerWinnerInfo winner, Network.StageInfo stage, bool hasScore = false )
		{
			Index = idx;
			this.winner = winner;
			this.stage = stage;
			hasBestScore = hasScore;
		}

		/// <summary>
		/// A row with a best score is 134 high instead of 110, keeping the same 580 width.
		/// </summary>
		public override Vector2 CellSize { get { return hasBestScore ? SCORE_CELL_SIZE : NORMAL_CELL_SIZE; } }
		public Network.StageInfo stage { get; private set; }
		public Network.TowerWinnerInfo winner { get; private set; }
		/// <summary>
		/// ベストスコアと関連する情報が含まれているかどうか
		/// </summary>
		public bool hasBestScore { get; private set; }
	}
}
