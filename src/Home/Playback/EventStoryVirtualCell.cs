/*
 * Holds the data for one row of the event story list, built either from an event summary
 * (UserEventStoriesInfo) or from a single story (UserEventStoryInfo). The constructor used fixes
 * IsEventCell, which sets the row height reported to the list and decides which view
 * EventStoryRealCell fills. Sequence and Index both take the position passed in.
 */
using System;
using TalsaRa;
using UnityEngine;
using Network;
using Home.Playback;

namespace Home.Playback
{
	public class EventStoryVirtualCell : ListVirtualCellBase
	{
		readonly Vector2 CHAPTER_CELL_SIZE	= new Vector2(580.0f, 140.0f);
		readonly Vector2 EPISODE_CELL_SIZE	= new Vector2(580.0f, 100.0f);

		/// <summary>
		/// Event rows are 580×140 and story rows are 580×100.
		/// </summary>
		public override Vector2 CellSize { get { return (this.IsEventCell)
													  ? this.CHAPTER_CELL_SIZE
													  : this.EPISODE_CELL_SIZE; } }

		public int Sequence		{ get; private set; }
		public bool IsEventCell	{ get; private set; }
		public string EventId		{ get; private set; }
		public string Title		{ get; private set; }
		public string StageId		{ get; private set; }
		public string StoryId		{ get; private set; }
		public string Background	{ get; private set; }
		public string SubTitle		{ get; private set; }
		public string Term			{ get; private set; }
		public bool IsTower			{ get; private set; }

		/// <summary>
		/// For event rows, Title, StageId, StoryId and SubTitle stay null, and Term is formatted by
		/// GetTermString.
		/// </summary>
		public EventStoryVirtualCell(int idx, UserEventStoriesInfo storyInfo)
		{
			this.Sequence		= idx ;
			this.Index			= idx ;
			this.IsEventCell		= true;

			this.EventId		= storyInfo.eventId    ;
			this.Background	= storyInfo.imagePath  ;
			this.Term			= storyInfo.GetTermString();
			this.IsTower		= storyInfo.isTower;
		}


		/// <summary>
		/// For story rows, Term stays null and the image comes from the story's background field.
		/// </summary>
		public EventStoryVirtualCell(int idx, UserEventStoryInfo storyInfo)
		{
			this.Sequence		= idx;
			this.Index			= idx;
			this.IsEventCell		= false;

			this.IsTower		= storyInfo.isTower;
			this.EventId		= storyInfo.eventId;
			this.StageId		= storyInfo.stageId;
			this.StoryId		= storyInfo.storyId;
			this.Background	= storyInfo.background;
			this.Title			= storyInfo.name;
			this.SubTitle		= storyInfo.subTitle;
		}
	}
}
