/*
 * Exchange material master data: each record carries an id, a name and a description, and the DTO
 * wraps the records in an array for the response.
 */
using UnityEngine;
using MsgPack.Serialization;
using System;

namespace Dalnomex.Api {
    [Serializable]
    public class ExchangeMaterialMasterResponseDto : ResponseMasterDtoBase {
        public ExchangeMaterialMasterResponseData[] data;
    }

    /// <summary>
    /// 交換素材マスター レスポンスデータ
    /// </summary>
    [Serializable]
    public class ExchangeMaterialMasterResponseData {
        [MessagePackMember(0)]
        public string exchange_material_id;
        [MessagePackMember(1)]
        public string name;
        [MessagePackMember(2)]
        public string description;
    }
}
