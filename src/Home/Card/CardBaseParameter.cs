/*
 * Carries the card list scroll position passed when the display changes.
 */
using TalsaRa;

namespace Home.Card
{
    public class CardBaseParameter : IDisplayChangeParameter
    {
        public float scrollPosition;

        public CardBaseParameter(float position)
        {
            this.scrollPosition = position;
        }
    }
}
