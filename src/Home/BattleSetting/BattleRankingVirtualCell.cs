/*
 * Holds the data for one battle ranking row: index, user, rank, score and card, copied from a
 * TowerRankInfo. The list uses it to size rows and passes it to BattleRankingRealCell for display.
 */
using System;
using Network;
using UnityEngine;

namespace Home.BattleSetting
{
	/// <summary>
	/// バトルランキングのvirtualcellのデータ (A面用のデータ)
	/// </summary>
	public class BattleRankingVirtualCell : TalsaRa.ListVirtualCellBase
	{
		//====================================================
		// const
		//====================================================
		private readonly UnityEngine.Vector2 FLOOR_CELL_SIZE = new UnityEngine.Vector2(580, 110);

		//====================================================
		// プロパティ
		//====================================================
		// 本人かどうか
		public bool isSelf { get; private set; }
		public string userId { get; private set; }
		public string userName { get; private set; }
		public int ranking { get; private set; }
		public int score { get; private set; }
		public UserCardInfo card { get; private set; }

		//====================================================
		// コンストラクタ
		//====================================================
		public BattleRankingVirtualCell(int idx) {
			// Only the index is set; the user, score and card fields keep their defaults (null or
			// 0).
			this.Index = idx;
		}

		public BattleRankingVirtualCell(int idx, TowerRankInfo rank) {
			this.Index = idx;
			// Marks the row as the player's own when its user id equals the logged-in user's id.
			this.isSelf = DalnomexDataManager.GetUser().userId == rank.userId;
			this.userId = rank.userId;
			this.userName = rank.name;
			this.ranking = rank.ranking;;
			this.score = rank.score;
			this.card = rank.card;
		}
		/// <summary>
		/// Every ranking row reports the same fixed 580 by 110 size.
		/// </summary>
		public override Vector2 CellSize {
			get {
				return FLOOR_CELL_SIZE;
			}
		}
	
	}
}
