using UnityEngine;

namespace TalsaRa
{
	/// <summary>
	/// Development messages about a resource that failed (a motion, a voice, a sound...).
	/// </summary>
	public static class DebugManager
	{
		/// <summary>
		/// Shows message for the given seconds; in this build it goes to the log.
		/// </summary>
		public static void DrawDebugMessageBox(string message, float seconds)
		{
			Debug.LogWarning(message);
		}
	}
}
