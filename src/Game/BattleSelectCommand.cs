namespace Game
{
	/// <summary>
	/// A move chosen by one seat for the acting character: which skill, and at which character index.
	/// </summary>
	public class BattleSelectCommand
	{
		public BattleSelectCommand(BattlePlayerBase player, int skillIndex, int target)
		{
			this.player = player;
			this.skillIndex = skillIndex;
			this.target = target;
		}

		/// <summary>
		/// The seat that chose the move.
		/// </summary>
		public BattlePlayerBase player { get; private set; }

		/// <summary>
		/// Index into the character's skills; at or past their count it means the charge skill.
		/// </summary>
		public int skillIndex { get; private set; }

		/// <summary>
		/// Index of the target character.
		/// </summary>
		public int target { get; private set; }
	}
}
