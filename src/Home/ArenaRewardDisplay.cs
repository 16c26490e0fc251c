/*
 * Shows the arena grade reward list. When the home display is enabled, it reads the grade
 * parameter it was opened with and the master grade list, turns every grade except the first into
 * a numbered cell marked with the current grade detail, and hands the cells to the reward view one
 * frame later. If the parameter is missing or the list is empty, nothing is built.
 */
namespace Home
{
    using TalsaRa;
    using Network;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class ArenaRewardDisplay : HomeDisplayBase
    {
        [SerializeField]
        private ArenaRewardView _arenaRewardView;

        protected override IEnumerator OnHomeEnableStartCoroutine()
        {
            ArenaGradeParameter arenaGradeParam = base.Parameter.parameter as ArenaGradeParameter;
            List<GradeInfo> gradeList = DalnomexDataManager.GetMaster().GetGradeInfoList();
            if (((arenaGradeParam != null) && (gradeList != null)) && (gradeList.Count > 0))
            {
                // The first master grade is dropped before cells are built, so a list of five
                // grades gives four cells with indices 0 to 3.
                gradeList.RemoveAt(0);
                List<ListVirtualCellBase> inputCells = new List<ListVirtualCellBase>();
                int index = 0;
                foreach (GradeInfo one in gradeList)
                {
                    ArenaRewardListVirtualCell cell = new ArenaRewardListVirtualCell(index, one, arenaGradeParam.CurrentGradeDetail);
                    inputCells.Add(cell);
                    index++;
                }
                // Waits one frame after the cells are built before the view receives them.
                yield return null;
                this._arenaRewardView.SetView(inputCells);
            }
            yield return null;
        }

        public override void OnStart()
        {
            // Registers under the reward state and starts hidden until the scene manager shows it.
            RegisterScene(HomeSceneManager.DisplayState.ARENA_REWARD);
            base.SetActive(false);
        }
    }
}
