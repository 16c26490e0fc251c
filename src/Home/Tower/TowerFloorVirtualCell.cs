/*
 * Holds one tower floor row's list index, stage, user stage record and difficulty, with a fixed
 * 580 by 140 cell size for the list layout.
 */
using System;
using TalsaRa;

namespace Home.Tower
{
    public class TowerFloorVirtualCell : ListVirtualCellBase
    {
        readonly UnityEngine.Vector2 FLOOR_CELL_SIZE = new UnityEngine.Vector2(580f, 140f);
        public override UnityEngine.Vector2 CellSize { get {return FLOOR_CELL_SIZE; } }

        public Network.StageInfo stage { get; private set; }
        public Network.UserStageInfo userStage { get; private set; }
        public GameEnum.Difficulty difficulty { get; private set; }

        public TowerFloorVirtualCell(int idx, Network.StageInfo stage, Network.UserStageInfo userStage, GameEnum.Difficulty difficulty)
        {
            Index = idx;

            this.stage = stage;
            this.userStage = userStage;
            this.difficulty = difficulty;
        }
    }
}
