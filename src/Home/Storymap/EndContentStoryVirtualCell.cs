/*
 * Holds the data for one end-content story row: its 1-based list position, the story id and the
 * master record looked up from that id. Every row reports the same fixed 580 by 130 size.
 */
using UnityEngine;
using TalsaRa;
using Network;

namespace Home.Storymap
{
    public class EndContentStoryVirtualCell : ListVirtualCellBase
    {
        readonly Vector2 STORY_CELL_SIZE = new Vector2(580.0f, 130.0f);
        // ==========================================================================================
        // Public method
        // ==========================================================================================
        public EndContentStoryVirtualCell(int idx, string ecStoryId)
        {
            Sequence = idx;
            // This Index is provisional; EndContentStoryDragArea later overwrites it with the
            // 0-based list position.
            Index = idx;
            if (string.IsNullOrEmpty(ecStoryId))
            {
                // An empty or null id keeps storyInfo unset, and the real cell then leaves its
                // widgets unchanged.
                StoryId = null;
                Index = 0;
            }
            else
            {
                StoryId = ecStoryId;
                storyInfo = DalnomexDataManager.GetMaster().GetEndContentStory(ecStoryId);
            }
        }

        public override Vector2 CellSize
        {
            get
            {
                return STORY_CELL_SIZE;
            }
        }

        public int Sequence
        {
            get;
            private set;
        }

        public string StoryId
        {
            get;
            private set;
        }

        public EndContentStoryInfo storyInfo
        {
            get;
            private set;
        }

        public int episodeNumber
        {
            get;
            private set;
        }
    }
}
