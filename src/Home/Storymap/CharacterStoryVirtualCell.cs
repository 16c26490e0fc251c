/*
 * Holds the data for one character story row: its list position, the user's status for that story,
 * the master story record and the intimacy level needed to unlock it. A null status builds the
 * end-of-list label row, which reports a shorter height so the list lays it out as a thin message
 * strip. The lock and new flags read from the status and are false whenever no status exists.
 */
using UnityEngine;
using TalsaRa;
using Network;

namespace Home.Storymap
{
    public class CharacterStoryVirtualCell : ListVirtualCellBase
    {
        /// <summary>
        /// Full story row height; the label row is the same width but 52 high.
        /// </summary>
        readonly Vector2 STORY_CELL_SIZE = new Vector2(580.0f, 130.0f);
        readonly Vector2 LABEL_CELL_SIZE = new Vector2(580.0f, 52.0f);
        // ==========================================================================================
        // Public method
        // ==========================================================================================
        public CharacterStoryVirtualCell(int idx, UserCharaStoryInfo info)
        {
            // Sequence is set in both branches; Index is only reset here for the label row.
            Sequence = idx;
            if (info == null)
            {
                StoryStatus = null;
                StoryInfo = null;
                Intimacy = 0;
                Index = 0;
            }
            else
            {
                StoryStatus = info;
                // Both lookups use the status's characterStoryId against master data.
                StoryInfo = DalnomexDataManager.GetMaster().GetCharaStoryInfo(info.characterStoryId);

                Intimacy = DalnomexDataManager.GetMaster().GetStoryIntimacyLevel(info.characterStoryId);
            }
        }

        public override Vector2 CellSize
        {
            get
            {
                // Keys off StoryInfo rather than StoryStatus, so any cell whose master lookup
                // produced no record is also sized as a label row.
                if (StoryInfo == null)
                {
                    return LABEL_CELL_SIZE;
                }
                return STORY_CELL_SIZE;
            }
        }

        public int Sequence
        {
            get;
            private set;
        }

        public UserCharaStoryInfo StoryStatus
        {
            get;
            private set;
        }

        public CharaStoryInfo StoryInfo
        {
            get;
            private set;
        }

        public int Intimacy
        {
            get;
            private set;
        }

        public bool IsLocked
        {
            get
            {
                return StoryStatus != null && StoryStatus.locked;
            }
        }

        public bool IsNewStory
        {
            get
            {
                return StoryStatus != null && StoryStatus.isNewStory;
            }
        }
    }
}
