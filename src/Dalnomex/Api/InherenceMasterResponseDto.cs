/*
 * Wraps the inherence master records in an array for the response.
 */
using MsgPack.Serialization;

namespace Dalnomex.Api {
    [System.Serializable]
    public class InherenceMasterResponseDto : ResponseMasterDtoBase {
        public InherenceMasterResponseData[] data;
    }
}
