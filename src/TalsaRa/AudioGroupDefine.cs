using System.Collections.Generic;
using UnityEngine;

namespace TalsaRa
{
	/// <summary>
	/// A named group of sounds, loaded as an asset or built by SoundManager from the sound table.
	/// The group's name is the asset's name; main is its first sound (a BGM group's music).
	/// </summary>
	public class AudioGroupDefine : ScriptableObject
	{
		[SerializeField]
		private List<AudioDefine> _audio = new List<AudioDefine>();

		public string groupName
		{
			get { return name; }
		}

		public AudioDefine main
		{
			get { return (_audio != null && _audio.Count > 0) ? _audio[0] : null; }
		}

		public AudioDefine FindWithShortName(string shortName)
		{
			return _audio == null ? null : _audio.Find(x => x.shortName == shortName);
		}

		public AudioDefine FindWithClipName(string clipName)
		{
			return _audio == null ? null : _audio.Find(x => x.clip != null && x.clip.name == clipName);
		}
	}
}
