/*
 * Holds one manually selected character; the base class stores and returns it unchanged, and
 * subclasses override both members to add rules.
 */
using UnityEngine;

namespace Game
{
    public class TargetingOverriderBase
    {
        protected BattleCharacterInfo _currentTargeting;

        public virtual BattleCharacterInfo GetTargetingCharacter()
        {
            return _currentTargeting;
        }

        public virtual void OnSelectTargeting( BattleCharacterInfo targetInfo )
        {
            _currentTargeting = targetInfo;
        }
    }
}
