/*
 * Carries the card's state before and after enhancement, the great-success flag, and the parameter
 * used to return to the enhance display.
 */
using TalsaRa;
using Network;

namespace Home.Card
{
    public class CardEnhancedAnimationParameter: IDisplayChangeParameter
    {
        public CardEnhancedAnimationParameter(UserCardInfo before, UserCardInfo after)
        {
            this.before = before;
            this.after = after;
        }

        public bool isSuccessGreat
        {
            get;
            set;
        }

        public CardEnhanceParameter returnParameter
        {
            get;
            set;
        }

        public UserCardInfo before
		{
			get;
			private set;
		}

		public UserCardInfo after
		{
			get;
			private set;
		}
    }
}
