/*
 * Effect with no battle behaviour of its own. It asks for a use-count reduction only when the
 * defense callback fires.
 */
using UnityEngine;
using Game.Log;

namespace Game
{
	namespace AttachEffect
	{
		
		/// <summary>
		/// 攻撃回数耐え
		/// </summary>
		public class AntiDamage : AttachEffectBase
		{
			public override bool IsReduceUseCount (AttachEffectTempData temp, AttachEffectCallbackType callbackType)  
			{
				return callbackType == AttachEffectCallbackType.DEFENSE;
			}
		}
	}
}
