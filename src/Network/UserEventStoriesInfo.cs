using System.Collections.Generic;

namespace Network
{
	/// <summary>
	/// An event whose stories the player has opened: its banner image, term and stages.
	/// </summary>
	public class UserEventStoriesInfo
	{
		public UserEventStoriesInfo(Dalnomex.Api.StoryEventStoriesEventsResponseData dto)
		{
			eventId = dto.event_id;
			imagePath = dto.image_path;
			isTower = dto.is_tower;
			if (dto.term != null)
			{
				start = dto.term.start;
				end = dto.term.end;
			}
			stages = new List<UserEventStoryInfo>();
			if (dto.stages != null)
			{
				foreach (var stage in dto.stages)
				{
					stages.Add(new UserEventStoryInfo(eventId, isTower, stage));
				}
			}
		}

		public string eventId { get; private set; }
		public string imagePath { get; private set; }
		public bool isTower { get; private set; }
		public ulong start { get; private set; }
		public ulong end { get; private set; }
		public List<UserEventStoryInfo> stages { get; private set; }

		/// <summary>
		/// The term as the ban notice writes one (date and time of start and end, JST).
		/// </summary>
		public string GetTermString()
		{
			var startTime = TalsaRa.TimeUtility.ConvertUnixToJST(start);
			var endTime = TalsaRa.TimeUtility.ConvertUnixToJST(end);
			return Localize.Get("ban.term_content.term",
				TalsaRa.TimeUtility.ChangeDateTimeToString(Localize.Get("ban.date.format"), startTime),
				TalsaRa.TimeUtility.ChangeDateTimeToString(Localize.Get("ban.time.format"), startTime),
				TalsaRa.TimeUtility.ChangeDateTimeToString(Localize.Get("ban.date.format"), endTime),
				TalsaRa.TimeUtility.ChangeDateTimeToString(Localize.Get("ban.time.format"), endTime));
		}
	}
}
