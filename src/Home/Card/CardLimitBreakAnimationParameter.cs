/*
 * Carries what the limit-break animation needs: the card, its phase before and after, and an
 * optional end-content map parameter that replaces the normal return route.
 */
using TalsaRa;
using Home.EndContent;

namespace Home.Card
{
    public class CardLimitBreakAnimationParameter : IDisplayChangeParameter
    {

        public CardLimitBreakAnimationParameter(Network.UserCardInfo card, int beforePhase, int afterPhase, EndContentMapParameter ecParam = null)
        {
            this.card = card;
            this.beforePhase = beforePhase;
            this.afterPhase = afterPhase;
            this.ecParam = ecParam;
        }

        public Network.UserCardInfo card { get; private set; }
        public int beforePhase { get; private set; }
        public int afterPhase { get; private set; }
        public EndContentMapParameter ecParam { get; private set; }
        /// <summary>
        /// Settable after construction; the limit-break screen fills it with the route back to
        /// itself.
        /// </summary>
        public IDisplayChangeParameter returnParam { get; set; }
    }
}
