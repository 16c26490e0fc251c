/*
 * Defines the MessagePack layout of the event stories reply. Each field is bound to a fixed member
 * index, so reordering or renumbering fields breaks decoding of data packed with the old indexes.
 * The nested types give each event one term and any number of stages.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
	/// <summary>
	/// イベントストーリー一覧レスポンスDTO: the events whose stories the player has opened, each with
	/// its term and stages.
	/// </summary>
	[Serializable]
	public class StoryEventStoriesResponseDto
	{
		[MessagePackMember(0)]
		public StoryEventStoriesEventsResponseData[] events;
	}

	[Serializable]
	public class StoryEventStoriesEventsResponseData
	{
		[MessagePackMember(0)]
		public string event_id;
		[MessagePackMember(1)]
		public string image_path;
		[MessagePackMember(2)]
		public bool is_tower;
		[MessagePackMember(3)]
		public StoryEventStoriesEventsTermResponseData term;
		[MessagePackMember(4)]
		public StoryEventStoriesEventsStagesResponseData[] stages;
	}

	/// <summary>
	/// 期間 (UNIXタイムスタンプ)
	/// </summary>
	[Serializable]
	public class StoryEventStoriesEventsTermResponseData
	{
		/// <summary>
		/// Both bounds are ulong, so neither can be negative.
		/// </summary>
		[MessagePackMember(0)]
		public ulong start;
		[MessagePackMember(1)]
		public ulong end;
	}

	[Serializable]
	public class StoryEventStoriesEventsStagesResponseData
	{
		[MessagePackMember(0)]
		public string stage_id;
		/// <summary>
		/// A stage names its story by story_id, which is separate from its own stage_id.
		/// </summary>
		[MessagePackMember(1)]
		public string story_id;
		[MessagePackMember(2)]
		public string name;
		[MessagePackMember(3)]
		public string sub_title;
		[MessagePackMember(4)]
		public string background;
	}
}
