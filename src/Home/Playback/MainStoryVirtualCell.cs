/*
 * Holds the data for one row of the main story list, built either from a stage entry or from an
 * area id. Its display texts and image come from the master data returned by
 * DalnomexDataManager.GetMaster(). The constructor used sets IsAreaCell, which fixes the row
 * height and the view MainStoryRealCell fills.
 */
using System;
using TalsaRa;
using UnityEngine;
using Network;
using Home.Playback;

namespace Home.Playback
{
	public class MainStoryVirtualCell : ListVirtualCellBase
	{
		readonly Vector2 CHAPTER_CELL_SIZE	= new Vector2(580.0f, 140.0f);
		readonly Vector2 EPISODE_CELL_SIZE	= new Vector2(580.0f, 100.0f);

		/// <summary>
		/// Area rows are 580×140 and stage rows are 580×100.
		/// </summary>
		public override Vector2 CellSize { get { return (this.IsAreaCell)
													  ? this.CHAPTER_CELL_SIZE
													  : this.EPISODE_CELL_SIZE; } }

		public int Sequence		{ get; private set; }
		public bool IsAreaCell	{ get; private set; }
		public string AreaId		{ get; private set; }
		public string StageId		{ get; private set; }
		public string Title		{ get; private set; }
		public string StoryId		{ get; private set; }
		public string Background	{ get; private set; }
		public string SubTitle		{ get; private set; }

		/// <summary>
		/// Stage rows leave AreaId null, and only they carry StageId and StoryId.
		/// </summary>
		public MainStoryVirtualCell(int idx, UserMainStoryInfo storyInfo)
		{
			this.Sequence = idx;
			this.Index    = idx;

			var stage = DalnomexDataManager.GetMaster().GetStageInfo(storyInfo.stageId);

			this.IsAreaCell = false;
			this.StageId	= storyInfo.stageId;
			this.StoryId	= storyInfo.storyId;
			this.Title		= stage.name;
			this.Background	= stage.background;
			this.SubTitle	= stage.subTitle;
		}

		/// <summary>
		/// Area rows take AreaId from the master record rather than from the argument, and leave
		/// StageId and StoryId null.
		/// </summary>
		public MainStoryVirtualCell(int idx, string areaId)
		{
			this.Sequence = idx;
			this.Index    = idx;

			var area = DalnomexDataManager.GetMaster().GetAreaInfo(areaId);

			this.IsAreaCell = true;
			this.AreaId		= area.areaId;
			this.Title		= area.name;
			this.Background	= area.background;
			this.SubTitle	= area.subTitle;
		}
	}
}
