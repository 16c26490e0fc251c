/*
 * Enhancement effect that sets the target character's always-hit flag in the pre-attack step. It
 * counts a use off only on the post-attack callback.
 */
using UnityEngine;
using Game.Log;

namespace Game
{
	namespace AttachEffect
	{
		
		/// <summary>
		/// 必中付与
		/// </summary>
		public class AlwaysHit : AttachEffectBase
		{

			public override EffectFlag effectFlag {
				get {
					return EffectFlag.ENHANCE;
				}
			}

			public override bool IsReduceUseCount (AttachEffectTempData temp, AttachEffectCallbackType callbackType)  
			{
				return callbackType == AttachEffectCallbackType.POST_ATTACK;
			}

			public override void PreAttack (AttachEffectTempData temp)
			{
				temp.targetCharacter.alwaysHit = true;
			}

		}
	}
}
