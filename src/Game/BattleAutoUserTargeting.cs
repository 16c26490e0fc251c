/*
 * Toggles a manual target: selecting the current target again clears it, any other selection
 * replaces it, and a target that has died is dropped the next time it is read.
 */
using System;
using UnityEngine;

namespace Game
{
    public class BattleAutoUserTargeting : TargetingOverriderBase
    {
        public override BattleCharacterInfo GetTargetingCharacter()
        {
            if( _currentTargeting != null && _currentTargeting.isDie )
            {
                _currentTargeting = null;
            }
            return _currentTargeting;
        }

        public override void OnSelectTargeting( BattleCharacterInfo targetInfo )
        {
            if( GetTargetingCharacter() != null && GetTargetingCharacter().Equals( targetInfo ) )
            {
                _currentTargeting = null;
                return;
            }

            _currentTargeting = targetInfo;
        }
    }
}
