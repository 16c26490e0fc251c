/*
 * Holds the data for one card story row: its sequence number, the user's story status and the
 * master story info looked up by card story id. Every row reports a fixed 580 by 150 size.
 */
using UnityEngine;
using TalsaRa;
using Network;

namespace Home.Storymap
{
	public class CardStoryVirtualCell : ListVirtualCellBase
	{
		public int Sequence { get; private set; }
		public UserCardStoryInfo StoryStatus { get; private set; }
		public CardStoryInfo StoryInfo { get; private set; }
		
		private readonly Vector2 STORY_CELL_SIZE = new Vector2(580, 150);

		public CardStoryVirtualCell(int idx, UserCardStoryInfo info)
		{
			Sequence = idx;
			// Null info logs an error and leaves both status and info null with Index -1; the real
			// cell then hides its content.
			if (info == null)
			{
				Debug.LogError("UserCardStoryInfo not found.");
				StoryStatus = null;
				StoryInfo = null;
				Index = -1;
				return;
			}

			StoryStatus = info;
			
			StoryInfo = DalnomexDataManager.GetMaster().GetCardStoryInfo(info.cardStoryId);
		}
		
		public override Vector2 CellSize
		{
			get { return STORY_CELL_SIZE; }
		}

		public bool IsNewStory
		{
			get
			{
				// False whenever there is no status.
				return (StoryStatus != null) && (StoryStatus.isNewStory);
			}
		}
	}
}
