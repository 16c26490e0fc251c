using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
    /// <summary>
    /// Card exp table: for each rarity, the exp of each level.
    /// </summary>
    [Serializable]
    public class CardExpMasterResponseDto : ResponseMasterDtoBase {
        public CardExpMasterResponseData[] data;
    }

    [Serializable]
    public class CardExpMasterResponseData {
        [MessagePackMember(0)]
        public int rarity;
        [MessagePackMember(1)]
        public CardExpLevelsResponseData[] levels;
    }

    [Serializable]
    public class CardExpLevelsResponseData {
        [MessagePackMember(0)]
        public int level;
        [MessagePackMember(1)]
        public int exp;
    }
}
