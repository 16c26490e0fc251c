/*
 * Wraps one forced-story record. It copies the played flag and the term bounds once, and reads the
 * id, sequence and type from the record on demand.
 */
using GameEnum;
using Dalnomex.Api;
using UnityEngine;

namespace Network
{
	public class ForceStoryInfo
	{
		private StoryForceStoriesListResponseData data;

		public string forceStoryId => data.force_story_id;

		public int sequence => data.sequence;

		public ForceStoryType type => data.type;

		public bool isPlayed { get; private set; }

		private ulong start { get; set; }

		private ulong end { get; set; }

		/// <summary>
		/// Recomputed against the current time info on every read, so the answer can change while
		/// the object lives; without a term, both bounds stay 0.
		/// </summary>
		public bool isInTerm => DalnomexDataManager.GetTimeInfo().IsTargetInside(start, end);

		public ForceStoryInfo(StoryForceStoriesListResponseData data)
		{
			this.data = data;
			isPlayed = data.is_played;
			if (data.term != null)
			{
				start = data.term.start;
				end = data.term.end;
			}
		}
	}
}
