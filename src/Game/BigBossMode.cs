namespace Game
{
	/// <summary>
	/// A big boss form's state: fighting as usual, or knocked down (a down form lasts a set number
	/// of turns; the wire value is 1 for any form with down turns).
	/// </summary>
	public enum BigBossMode
	{
		NORMAL = 0,
		DOWN = 1,
	}
}
