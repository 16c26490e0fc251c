/*
 * Carries the chosen character, slot index and return route between ability screens, and maps a
 * slot index to the parameter that slot boosts.
 */
using TalsaRa;
using Network;

namespace Home
{
	public class AbilityCharacterParameter : IDisplayChangeParameter
	{
		public UserCharacterInfo UserCharacterInfo { get; set; }

		public int SelectedIndex { get; set; }

		public IDisplayChangeParameter returnParam { get; set; }

		public HomeSceneManager.DisplayState? fromState { get; set; }

		public GameEnum.Parameter SelectedParameter
		{
			get
			{
				// Slots come in pairs: 0–1 give HEALTH, 2–3 ATTACK and 4–5 DEFENSE; any other
				// index, such as 6 or -1, gives NONE.
				switch (this.SelectedIndex)
				{
				case 0:
				case 1:
					return GameEnum.Parameter.HEALTH;
				case 2:
				case 3:
					return GameEnum.Parameter.ATTACK;
				case 4:
				case 5:
					return GameEnum.Parameter.DEFENSE;
				default:
					return GameEnum.Parameter.NONE;
				}
			}
		}

		public void AttachReturnParam(AbilityCharacterParameter param)
		{
			if (param == null)
			{
				return;
			}
			// Copies only the return route; this object keeps its own character and slot index.
			this.returnParam = param.returnParam;
			this.fromState = param.fromState;
		}
	}
}
