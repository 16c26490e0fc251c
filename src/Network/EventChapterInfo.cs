/*
 * Empty implementation of IEventChapterInfo with no state.
 */
namespace Network
{
	public class EventChapterInfo : IEventChapterInfo
	{
		public EventChapterInfo()
		{
		}
	}
}
