/*
 * Card parameter master data: each record pairs a parameter id with a list of level/value rows,
 * and the DTO wraps the records in an array.
 */
using System;
using UnityEngine;

using MsgPack.Serialization;

namespace Dalnomex.Api {
    [Serializable]
    public class CardParameterMasterResponseDto : ResponseMasterDtoBase {
        public CardParameterMasterResponseData[] data;
    }

    [Serializable]
    public class CardParameterMasterResponseData : ISerializationCallbackReceiver {
        [MessagePackMember(0)]
        public string card_parameter_id;
        [MessagePackMember(1)]
        public CardParameterLevelsResponseData[] levels;
        
        public void OnBeforeSerialize() {
        }
        /// <summary>
        /// After Unity deserialization an empty levels array becomes null, so an empty list and a
        /// missing list read the same.
        /// </summary>
        public void OnAfterDeserialize() {
            if (levels != null && levels.Length == 0) {
                levels = null;
            }
        }
    }

    [Serializable]
    public class CardParameterLevelsResponseData {
        [MessagePackMember(0)]
        public int level;
        [MessagePackMember(1)]
        public int value;
    }
}
