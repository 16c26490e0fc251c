/*
 * Holds an array of attach effects sized by DEFAULT_ARRAY_SIZE; a new instance gets 12 entries,
 * each set to its type's default.
 */
using System;

namespace Game
{
	[Serializable]
	public class BattleUnstableAttachEffectsData
	{
		public const int DEFAULT_ARRAY_SIZE = 12;

		public AttachEffectData[] unstableAttachEffects;

		public BattleUnstableAttachEffectsData()
		{
			this.unstableAttachEffects = new AttachEffectData[DEFAULT_ARRAY_SIZE];
		}
	}
}
