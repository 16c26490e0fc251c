/*
 * Dress master data: each record gives a dress's id, its resource and icon ids, name, type,
 * reaction type, owning character, the parts it hides and a reaction voice id. The DTO wraps the
 * records in an array.
 */
using System;

using MsgPack.Serialization;

namespace Dalnomex.Api {
    [Serializable]
    public class DressMasterResponseDto : ResponseMasterDtoBase {
        public DressMasterResponseData[] data;
    }

    /// <summary>
    /// 衣装マスターレスポンスデータ
    /// </summary>
    [Serializable]
    public class DressMasterResponseData {
        [MessagePackMember(0)]
        public string        dress_id;
        [MessagePackMember(1)]
        public string        resource_id;
        [MessagePackMember(2)]
        public string        resource_icon_id;
        [MessagePackMember(3)]
        public string        name;
        [MessagePackMember(4)]
        public GameEnum.DressType type;
        [MessagePackMember(5)]
        public GameEnum.DressReactionType reaction_type;
        [MessagePackMember(6)]
        public string        character_id;
        [MessagePackMember(7)]
        public DressHidePartsResponseData hide_parts;
        [MessagePackMember(8)]
        public string        reaction_voice_id;
    }
    
    /// <summary>
    /// 衣装の非表示パーツ情報
    /// </summary>
    [Serializable]
    public class DressHidePartsResponseData {
        /// <summary>
        /// Each flag defaults to false, so a part counts as hidden only when the payload sets its
        /// flag to true.
        /// </summary>
        [MessagePackMember(0)]
        public bool ear;
        [MessagePackMember(1)]
        public bool tail;
    }
}
