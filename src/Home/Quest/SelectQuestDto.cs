/*
 * Holds the area, stage, difficulty, deck and supporter picked during quest selection. PrepareData
 * resets difficulty to NORMAL. When a stageId is set and found, it also overwrites areaId with
 * that stage's area.
 */
using Network;

namespace Home.Quest
{
    public class SelectQuestDto
    {
        public string areaId;
        public string stageId;
        public GameEnum.Difficulty difficulty;
        public GameEnum.DeckType? selectDeck;
		public SupporterInfo suppoter;

        public SelectQuestDto()
        {
        }

        public bool PrepareData()
        {
            difficulty = GameEnum.Difficulty.NORMAL;

            if (!string.IsNullOrEmpty(stageId))
            {
				var stageInfo = DalnomexDataManager.GetMaster().GetStageInfo(stageId);
				if(stageInfo != null) areaId = stageInfo.areaId;
            }

            // Nothing in this method returns false.
            return true;
        }
    }
}
