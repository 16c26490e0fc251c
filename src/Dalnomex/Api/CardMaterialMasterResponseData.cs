/*
 * Card material master data: the DTO holds an array of records, and each record has an id, a name
 * and a list of phases with their consumption blocks.
 */
using System;
using UnityEngine;

using MsgPack.Serialization;

namespace Dalnomex.Api {
    [Serializable]
    public class CardMaterialMasterResponseDto : ResponseMasterDtoBase {
        public CardMaterialMasterResponseData[] data;
    }

    [Serializable]
    public class CardMaterialMasterResponseData : ISerializationCallbackReceiver {
        [MessagePackMember(0)]
        public string card_material_id;
        [MessagePackMember(1)]
        public string name;
        [MessagePackMember(2)]
        public CardMaterialPhaseResponseData[] phase;
        
        public void OnBeforeSerialize() {
        }
        /// <summary>
        /// Unity calls this after it fills the fields. An empty phase array is replaced with null,
        /// so code that reads phase must test for null rather than for Length == 0.
        /// </summary>
        public void OnAfterDeserialize() {
            if (phase != null && phase.Length == 0) {
                phase = null;
            }
        }
    }

    [Serializable]
    public class CardMaterialPhaseResponseData {
        [MessagePackMember(0)]
        public ConsumptionDto consumptions;
    }
}
