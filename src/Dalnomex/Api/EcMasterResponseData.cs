/*
 * Ec master data: each record has an id, a name, an owning character, a sort sequence, a
 * consumption block and a reward block. The DTO wraps the records in an array.
 */
using UnityEngine;
using MsgPack.Serialization;
using System;

namespace Dalnomex.Api {
    [Serializable]
    public class EcMasterResponseDto : ResponseMasterDtoBase {
        public EcMasterResponseData[] data;
    }

    [Serializable]
    public class EcMasterResponseData {
        [MessagePackMember(0)]
        public string ec_id;
        [MessagePackMember(1)]
        public string name;
        [MessagePackMember(2)]
        public string character_id;
        [MessagePackMember(3)]
        public int sequence;
        [MessagePackMember(4)]
        public ConsumptionDto consumptions;
        [MessagePackMember(5)]
        public RewardDto rewards;
    }
}
