using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Serializable skill of a battle character: what it is, its effects and its cooldown state.
    /// </summary>
    [System.Serializable]
    public class BattleCharacterSkillData : IParameterizedClonable<BattleCharacterSkillData>
    {
        public string skillId;

        public string name;

        public string description;

        public int level;

        public GameEnum.BattleSkillType type;

        public GameEnum.BattleTargetGroup target;

        public List<BattleCharacterSkillEffectData> effects;

        public string resourceId;

        public string iconResourceId;

        /// <summary>
        /// Turns to wait after use before the skill can be used again.
        /// </summary>
        public int coolDown;

        /// <summary>
        /// Turns left until the skill can be used; 0 means usable.
        /// </summary>
        public int remainCoolDown;

        public BattleCharacterSkillData()
        {
            effects = new List<BattleCharacterSkillEffectData>();
        }

        /// <summary>
        /// Copies the skill and each of its effects, so the copy shares no effect data with this one.
        /// </summary>
        public BattleCharacterSkillData Clone()
        {
            var dest = (BattleCharacterSkillData)base.MemberwiseClone();
            dest.effects = effects == null ? null : BattleDataUtility.CloneCollection(effects);
            return dest;
        }
    }
}
