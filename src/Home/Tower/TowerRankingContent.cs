/*
 * Loads the tower ranking one page at a time for the currently selected rank tab. Each call
 * requests the entries that follow those already held in virtualRankers, and it stops at the start
 * of the next tab. The base class turns the filled rankers list into rows. The back button returns
 * to the stage view.
 */
using System.Collections;
using Home.BattleSetting;
using Dalnomex.Api;
using Network;

namespace Home.Tower
{
    public class TowerRankingContent : BattleRankingInfo
    {
        private TowerSettingDisplay rootDisplay = null;

        public override SelectState selectState
        {
            get { return SelectState.RANKING; }
        }

        public override System.Action OnClickBackButton
        {
            get { return new System.Action(_OnClickBackButton); }
        }

        public override string commonTitle
        {
            get { return Localize.Get("ui.header_title.tower_ranking"); }
        }

        protected override void OnStart()
        {
            rootDisplay = battleSettingDisplay as TowerSettingDisplay;
        }

        protected override IEnumerator SetupRankingInfo()
        {
            // rankers holds only the newly fetched page. The count of virtual rows already loaded
            // gives the offset within the tab.
            rankers.Clear();
            currentOffset = virtualRankers.Count;

            // Example: with tabs starting at ranks [1, 11, 101], tab 0 and 5 rows loaded,
            // firstRank is 6. The next tab starts at 11, so limit is 5. The last tab has no next
            // boundary, so the limit stays 20.
            var firstRank = rootDisplay.rankTabs[currentTabIndex] + currentOffset;
            var limit = 20;
            if (currentTabIndex + 1 < rootDisplay.rankTabs.Count)
            {
                var tempCount = rootDisplay.rankTabs[currentTabIndex + 1] - firstRank;
                limit = tempCount <= 20 ? tempCount : 20;
            }

            // No request is sent once firstRank reaches totalCount, which leaves rankers empty.
            if (firstRank < rootDisplay.totalCount)
            {
                var connection = new TowerGetRankingConnection(firstRank, limit, rootDisplay.selectedTowerId, delegate (TowerGetRankingResponseDto dto)
                {
                    if (dto == null)
                    {
                        return false;
                    }

                    for (int i = 0; i < dto.list.Length; i++)
                    {
                        rankers.Add(new TowerRankInfo(dto.list[i]));
                    }

                    return true;
                });

                yield return connection;

                if (!connection.IsSuccess)
                {
                    yield break;
                }
            }
        }

        private void _OnClickBackButton()
        {
            // Marks the content busy before switching back to the STAGE content.
            if (!IsActionEnabled)
                return;
            SetBusy(true);
            rootDisplay.ChangeContent(SelectState.STAGE);
        }
    }
}
