/*
 * Holds the data for one stage row (list index, stage, user progress and difficulty) and tells the
 * list how tall the row must be. Rows whose stage mode needs keys are taller.
 */
using TalsaRa;
using UnityEngine;

namespace Home.Quest
{
    public class QuestSelectStageVirtualCell : ListVirtualCellBase
    {
        public Network.StageInfo stage { get; private set; }
        public Network.UserStageInfo userStage { get; private set; }
        public GameEnum.Difficulty difficulty { get; private set; }

        // getcellsizeには特に処理がないので、一度だけインスタンスを作っている
        private readonly Vector2 STAGE_NORMAL_SIZE = new Vector2(580f, 132f);

        private readonly Vector2 STAGE_ADDKEYINFO_SIZE = new Vector2(580f, 168f);

        /// <summary>
        /// This form leaves stage null, so CellSize returns the normal size.
        /// </summary>
        public QuestSelectStageVirtualCell(int i)
        {
            Index = i;
        }

        public QuestSelectStageVirtualCell(int i, Network.StageInfo stage, Network.UserStageInfo userStage, GameEnum.Difficulty difficulty)
        {
            Index = i;
            this.stage = stage;
            this.userStage = userStage;
            this.difficulty = difficulty;
        }

        public override Vector2 CellSize
        {
            get
            {
                // For example, keyQuantity 2 gives 580×168. keyQuantity 0, or a missing stage or
                // mode, gives 580×132.
                if (stage != null && stage.mode != null && stage.mode.keyQuantity > 0)
                {
                    return STAGE_ADDKEYINFO_SIZE;
                }

                return STAGE_NORMAL_SIZE;
            }
        }
    }
}
