using UnityEngine;

namespace TalsaRa
{
	/// <summary>
	/// Waits the given seconds of real time, whatever Time.timeScale is.
	/// </summary>
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private readonly float _endTime;

		public WaitForSecondsRealtime(float seconds)
		{
			_endTime = Time.realtimeSinceStartup + seconds;
		}

		public override bool keepWaiting
		{
			get { return Time.realtimeSinceStartup < _endTime; }
		}
	}
}
