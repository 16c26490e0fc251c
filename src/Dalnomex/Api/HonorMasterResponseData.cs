/*
 * Honor master data: each record gives an honor id, a name and a sort sequence, and the DTO wraps
 * the records in an array.
 */
using System;

using MsgPack.Serialization;

namespace Dalnomex.Api {
    [Serializable]
    public class HonorMasterResponseDto : ResponseMasterDtoBase {
        public HonorMasterResponseData[] data;
    }

    /// <summary>
    /// 称号マスターレスポンスデータ
    /// </summary>
    [Serializable]
    public class HonorMasterResponseData {
        [MessagePackMember(0)]
        public string honor_id;
        [MessagePackMember(1)]
        public string name;
        [MessagePackMember(2)]
        public int sequence;
    }
}
