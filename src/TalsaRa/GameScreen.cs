using UnityEngine;

namespace TalsaRa
{
	/// <summary>
	/// The size of the game's screen in pixels.
	/// </summary>
	public static class GameScreen
	{
		public static int width
		{
			get { return Screen.width; }
		}

		public static int height
		{
			get { return Screen.height; }
		}
	}
}
