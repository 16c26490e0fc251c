/*
 * Data record behind one stage row: list index, stage, user progress and difficulty. It also
 * reports the row height the list lays out, which grows for stages that consume key items.
 */
using System;
using UnityEngine;
using TalsaRa;
using Network;
using GameEnum;

namespace Home.BattleSetting
{
	public class BattleStageVirtualCell : ListVirtualCellBase
	{
		private readonly Vector2 STAGE_NORMAL_SIZE = new Vector2(580, 140);
		private readonly Vector2 STAGE_ADDKEYINFO_SIZE = new Vector2(580, 176);

		public BattleStageVirtualCell()
		{
			this.Index = -1;
		}

		public BattleStageVirtualCell(int idx, StageInfo stage, UserStageInfo userStage, Difficulty difficulty)
		{
			this.Index = idx;
			this.stage = stage;
			this.userStage = userStage;
			this.difficulty = difficulty;
		}

		public StageInfo stage { get; protected set; }
		public UserStageInfo userStage { get; protected set; }
		public Difficulty difficulty { get; protected set; }

		public override Vector2 CellSize
		{
			get
			{
				// Stages that need a key quantity above zero get a 176 px row instead of 140, to
				// fit the key box. A null stage or mode falls back to the normal size.
				if (this.stage != null && this.stage.mode != null && this.stage.mode.keyQuantity > 0)
					return STAGE_ADDKEYINFO_SIZE;

				return STAGE_NORMAL_SIZE;
			}
		}
	}
}
