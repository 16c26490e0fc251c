/*
 * Carries the end-content id and an optional selected stage id to the map display; with the
 * one-argument constructor, selectedStageId stays null and the map view opens.
 */
namespace Home.EndContent
{
	using TalsaRa;

	public class EndContentMapParameter : IDisplayChangeParameter
    {
        public EndContentMapParameter(string ecId)
        {
            this.ecId = ecId;
        }

        public EndContentMapParameter(string ecId, string ecStageId)
        {
            this.ecId = ecId;
            selectedStageId = ecStageId;
        }

        public string ecId { get; private set; }
        public string selectedStageId { get; private set; }
    }
}
