/*
 * Shows one event stage as a list row, picking one of three sub-views (story, score or normal)
 * from the stage's mode and quest type. Create instantiates the prefab and stores the
 * cell-selection and detail callbacks. Start then routes the base click action and the score
 * sub-view's detail button to them. UpdateCellView activates exactly one sub-view and hands it the
 * row's data.
 */
using System;
using TalsaRa;
using Home.BattleSetting;
using UnityEngine;

namespace Home.Event
{
    public class EventStageRealCell : BattleStageRealCell
    {
        [SerializeField] protected ScoreStageCellController scoreStageCell;

        public Action<EventStageVirtualCell> OnClickDetailBtn { get; set; }

        public static EventStageRealCell Create(
            EventStageRealCell prefab,
            Action<BattleStageVirtualCell> onClickCell,
            Action<EventStageVirtualCell> onClickDetail)
        {
            var cell = Instantiate<EventStageRealCell>(prefab);
            // The callbacks are set on the new instance right away; Unity runs Start later, so the
            // wiring done there finds them in place.
            cell.OnSelectCell = onClickCell;
            cell.OnClickDetailBtn = onClickDetail;
            return cell;
        }

        private void Start()
        {
            ClickAction = OnClickCell;

            scoreStageCell.OnClickDetailBtn = _OnClickDetailBtn;
        }

        private void _OnClickDetailBtn()
        {
            // If the bound data is not an EventStageVirtualCell the cast gives null, and the
            // callback is still invoked with that null.
            var detailCellData = this.GetVirtualCell() as EventStageVirtualCell;
            this.OnClickDetailBtn?.Invoke(detailCellData);
        }

        protected override void UpdateCellView(ListVirtualCellBase newCellData)
        {
            var cellData = newCellData as EventStageVirtualCell;
            // Data of any other type leaves the currently shown sub-view untouched.
            if (cellData == null)
            {
                return;
            }

            var stage = cellData.stage;

            // Story mode is checked first, so a story stage gets the story view even if its quest
            // type is BIG_BOSS or SCORE_EVENT.
            if (stage.mode.type == GameEnum.StageMode.STORY)
            {
                this.normalStageCell.gameObject.SetActive(false);
                this.scoreStageCell.gameObject.SetActive(false);
                this.storyStageCell.gameObject.SetActive(true);

                this.storyStageCell.Setup(stage, cellData.userStage);
            }
            else
            {
                this.storyStageCell.gameObject.SetActive(false);
            
                // Big boss and score event stages share the score view; like the normal view, it
                // also receives the difficulty.
                if (cellData.stage.questType == GameEnum.StageQuestType.BIG_BOSS ||
                    cellData.stage.questType == GameEnum.StageQuestType.SCORE_EVENT)
                {
                    this.normalStageCell.gameObject.SetActive(false);
                    this.scoreStageCell.gameObject.SetActive(true);

                    this.scoreStageCell.Setup(stage, cellData.difficulty, cellData.userStage);
                }
                else
                {
                    this.scoreStageCell.gameObject.SetActive(false);
                    this.normalStageCell.gameObject.SetActive(true);

                    this.normalStageCell.Setup(stage, cellData.difficulty, cellData.userStage);
                }
            }
        }
    }
}
