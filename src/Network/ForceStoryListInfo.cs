/*
 * Builds the list of forced stories from a response, sorted by ascending sequence. It answers
 * which story should play next and whether a birthday story is active. Lookups walk the sorted
 * list and take the first match, so sequence order decides priority. Term checks run against the
 * current time on each call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GameEnum;
using Dalnomex.Api;

namespace Network
{
	public class ForceStoryListInfo
	{
		public List<ForceStoryInfo> forceStoryList { get; private set; }

		public bool hasBirthDayStory
		{
			get
			{
				foreach (ForceStoryInfo forceStory in forceStoryList)
				{
					if (forceStory.type == ForceStoryType.BIRTHDAY && forceStory.isInTerm)
					{
						return true;
					}
				}
				return false;
			}
		}

		public ForceStoryListInfo(StoryForceStoriesResponseDto dto)
		{
			forceStoryList = new List<ForceStoryInfo>();
			if (dto == null)
			{
				return;
			}
			foreach (StoryForceStoriesListResponseData dto2 in dto.list)
			{
				forceStoryList.Add(new ForceStoryInfo(dto2));
			}
			// The comparator returns l.sequence - r.sequence, so sequences 3, 1, 2 end up as 1, 2,
			// 3; List.Sort is not stable, so stories sharing a sequence have no fixed relative
			// order.
			forceStoryList.Sort((ForceStoryInfo l, ForceStoryInfo r) => l.sequence - r.sequence);
		}

		public string GetForceStory()
		{
			foreach (ForceStoryInfo forceStory in forceStoryList)
			{
				// A story qualifies only if it is unplayed and its term covers the current time;
				// null means none qualifies.
				if (!forceStory.isPlayed && forceStory.isInTerm)
				{
					return forceStory.forceStoryId;
				}
			}
			return null;
		}

		public string GetBirthdayStory()
		{
			foreach (ForceStoryInfo forceStory in forceStoryList)
			{
				// Unlike GetForceStory, this ignores the played flag. It tests the same condition
				// as hasBirthDayStory, so that property is true exactly when this returns
				// non-null.
				if (forceStory.type == ForceStoryType.BIRTHDAY && forceStory.isInTerm)
				{
					return forceStory.forceStoryId;
				}
			}
			return null;
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			foreach (ForceStoryInfo forceStory in forceStoryList)
			{
				stringBuilder.AppendLine("[ID]" + forceStory.forceStoryId + " [TYPE]" + forceStory.type.ToString() + " [IsPlayed]" + forceStory.isPlayed);
			}
			return stringBuilder.ToString();
		}

		public bool IsInTerm(string id)
		{
			if (forceStoryList == null || forceStoryList.Count == 0)
			{
				return false;
			}
			foreach (ForceStoryInfo forceStory in forceStoryList)
			{
				if (forceStory.forceStoryId == id)
				{
					return forceStory.isInTerm;
				}
			}
			return false;
		}
	}
}
