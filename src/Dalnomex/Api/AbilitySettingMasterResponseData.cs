using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
    /// <summary>
    /// Ability setting master: how many enhance tries an ability of a rarity (the AbilityRarity
    /// name) and level allows.
    /// </summary>
    [Serializable]
    public class AbilitySettingMasterResponseDto : ResponseMasterDtoBase {
        public AbilitySettingMasterResponseData[] data;
    }

    [Serializable]
    public class AbilitySettingMasterResponseData {
        [MessagePackMember(0)]
        public string rarity;
        [MessagePackMember(1)]
        public int level;
        [MessagePackMember(2)]
        public int max_try_count;
    }
}
