/*
 * Resistance effect flagged ANTI_WEAKENING that names WEAKENING as its disallowed flag. It
 * survives the end of a wave and never asks for its use count to be reduced.
 */
using UnityEngine;
using Game.Log;

namespace Game
{
	namespace AttachEffect
	{
		/// <summary>
		/// ステータス異常抵抗
		/// </summary>
		public class AntiWeakening : AttachEffectBase
		{
			public override bool destroyOnWaveEnd {
				get {
					return false;
				}
			}

			public override EffectFlag effectFlag {
				get {
					return EffectFlag.ANTI_WEAKENING;
				}
			}

			public override EffectFlag disallowFlag {
				get {
					return EffectFlag.WEAKENING;
				}
			}

			public override bool IsReduceUseCount (AttachEffectTempData temp, AttachEffectCallbackType callbackType)  
			{
				return false;
			}
		}
	}
}
