/*
 * Carries the event ID and box gacha group ID for a display change, plus an optional parameter in
 * ReturnParam.
 */
using TalsaRa;

namespace Home.Gacha
{
	public class BoxGachaDisplayParameter : IDisplayChangeParameter
	{
		public BoxGachaDisplayParameter() { }

		public BoxGachaDisplayParameter(string eventId, string boxGachaGroupId)
		{
			EventId	= eventId;
			GachaGroupId = boxGachaGroupId;
		}

		public string EventId { get; set; }
		public string GachaGroupId { get; set; }
		public IDisplayChangeParameter ReturnParam { get; set; }
	}
}
