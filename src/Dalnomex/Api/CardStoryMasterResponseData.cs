/*
 * Card story master data: each record links a story id to a card and carries a title, a
 * description and the id of its story data; the DTO holds the records as an array.
 */
using System;

using MsgPack.Serialization;

namespace Dalnomex.Api {
    [Serializable]
    public class CardStoryMasterResponseDto : ResponseMasterDtoBase {
        public CardStoryMasterResponseData[] data;
    }

    /// <summary>
    /// カードストーリーマスターレスポンスデータ
    /// </summary>
    [Serializable]
    public class CardStoryMasterResponseData {
        [MessagePackMember(0)]
        public string card_story_id;
        [MessagePackMember(1)]
        public string card_id;
        [MessagePackMember(2)]
        public string title;
        [MessagePackMember(3)]
        public string description;
        [MessagePackMember(4)]
        public string story_data_id;
    }
}
