using System;
using UnityEngine;

namespace TalsaRa
{
	/// <summary>
	/// One sound: its short name, clip and, for BGM, the loop section in seconds.
	/// </summary>
	[Serializable]
	public class AudioDefine
	{
		public string shortName;
		public AudioClip clip;
		public float loopSTime;
		public float loopETime;

		public AudioDefine(string shortName, AudioClip clip, float loopSTime, float loopETime)
		{
			this.shortName = shortName;
			this.clip = clip;
			this.loopSTime = loopSTime;
			this.loopETime = loopETime;
		}
	}
}
