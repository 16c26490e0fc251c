using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalsaRa
{
	/// <summary>
	/// The sound table that SoundManager loads from Resources: each BGM by short name with its
	/// file and loop points, and the SE groups with each SE's short name and file.
	/// </summary>
	public class SoundDefine : ScriptableObject
	{
		[Serializable]
		public class BGM
		{
			public string name;
			public string fileName;
			public float loopSTime;
			public float loopETime;
		}

		[Serializable]
		public class SE
		{
			public string name;
			public string fileName;
		}

		[Serializable]
		public class SEGroup
		{
			public string groupName;
			public List<SE> se = new List<SE>();
		}

		public List<BGM> bgm = new List<BGM>();
		public List<SEGroup> seGroup = new List<SEGroup>();
	}
}
