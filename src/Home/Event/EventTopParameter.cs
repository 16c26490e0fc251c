/*
 * Carries event data to the event top screen, with the back target (MY_PAGE by default) and an
 * optional parameter for returning.
 */
namespace Home.Event {
    public class EventTopParameter : TalsaRa.IDisplayChangeParameter {
		public HomeSceneManager.DisplayState fromState;

		public EventTopParameter(Network.EventDataInfo info, HomeSceneManager.DisplayState fromState = HomeSceneManager.DisplayState.MY_PAGE) {
            this.info = info;
			this.fromState = fromState;
        }

        public Network.EventDataInfo info { get; private set; }

        public TalsaRa.IDisplayChangeParameter ReturnParam { get; set; }
    }
}
