using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
    /// <summary>
    /// Card evolution master: which card at which phase evolves into which card, and its cost.
    /// </summary>
    [Serializable]
    public class CardEvolutionMasterResponseDto : ResponseMasterDtoBase {
        public CardEvolutionMasterResponseData[] data;
    }

    [Serializable]
    public class CardEvolutionMasterResponseData {
        [MessagePackMember(0)]
        public string card_evolution_id;
        [MessagePackMember(1)]
        public string card_id;
        [MessagePackMember(2)]
        public int need_phase;
        [MessagePackMember(3)]
        public string next_card_id;
        [MessagePackMember(4)]
        public int next_phase;
        [MessagePackMember(5)]
        public ConsumptionDto consumptions;
    }
}
