/*
 * Ec stage master data: each stage points to its Ec record through ec_id and adds a name,
 * description, sort order, resource id and a term with start and end values.
 */
using UnityEngine;
using MsgPack.Serialization;
using System;

namespace Dalnomex.Api {
    [Serializable]
    public class EcStageMasterResponseDto : ResponseMasterDtoBase {
        public EcStageMasterResponseData[] data;
    }

    [Serializable]
    public class EcStageMasterResponseData {
        [MessagePackMember(0)]
        public string ec_stage_id;
        [MessagePackMember(1)]
        public string name;
        [MessagePackMember(2)]
        public string description;
        [MessagePackMember(3)]
        public string ec_id;
        [MessagePackMember(4)]
        public int sequence;
        [MessagePackMember(5)]
        public string resource_id;
        [MessagePackMember(6)]
        public EcStageTermResponseData term;
    }

    /// <summary>
    /// Ec Stageレスポンステームデータ
    /// </summary>
    [Serializable]
    public class EcStageTermResponseData {
        /// <summary>
        /// start and end are unsigned 64-bit values, and nothing here enforces start &lt;= end.
        /// </summary>
        [MessagePackMember(0)]
        public ulong start;
        [MessagePackMember(1)]
        public ulong end;
    }
}
