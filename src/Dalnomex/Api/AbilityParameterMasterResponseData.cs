using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
    /// <summary>
    /// Ability parameter master: for an effect type, rarity and base value, the value, luna and
    /// sell price at each level.
    /// </summary>
    [Serializable]
    public class AbilityParameterMasterResponseDto : ResponseMasterDtoBase {
        public AbilityParameterMasterResponseData[] data;
    }

    [Serializable]
    public class AbilityParameterMasterResponseData {
        [MessagePackMember(0)]
        public GameEnum.AbilityEffectType effect_type;
        [MessagePackMember(1)]
        public GameEnum.AbilityRarity rarity;
        [MessagePackMember(2)]
        public string name;
        [MessagePackMember(3)]
        public int base_value;
        [MessagePackMember(4)]
        public AbilityParameterParametersResponseData[] parameters;
    }

    [Serializable]
    public class AbilityParameterParametersResponseData {
        [MessagePackMember(0)]
        public int level;
        [MessagePackMember(1)]
        public int value;
        [MessagePackMember(2)]
        public int luna;
        [MessagePackMember(3)]
        public int sell;
    }
}
