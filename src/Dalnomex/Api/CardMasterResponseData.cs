using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
    /// <summary>
    /// Card master: one row per card.
    /// </summary>
    [Serializable]
    public class CardMasterResponseDto : ResponseMasterDtoBase {
        public CardMasterResponseData[] data;
    }

    [Serializable]
    public class CardMasterResponseData {
        [MessagePackMember(0)]
        public string card_id;
        [MessagePackMember(1)]
        public string name;
        [MessagePackMember(2)]
        public string description;
        [MessagePackMember(3)]
        public string character_id;
        [MessagePackMember(4)]
        public string card_parameter_id;
        /// <summary>
        /// 開始日時 (UNIXタイムスタンプ)
        /// </summary>
        [MessagePackMember(5)]
        public ulong start;
        [MessagePackMember(6)]
        public CardDressesResponseData[] dresses;
        [MessagePackMember(7)]
        public GameEnum.Attribute attribute;
        [MessagePackMember(8)]
        public GameEnum.CardType card_type;
        [MessagePackMember(9)]
        public int rarity;
        [MessagePackMember(10)]
        public bool is_ec_card;
        /// <summary>
        /// スキルID (skill1～3, leader)
        /// </summary>
        [MessagePackMember(11)]
        public CharacterSkillsDto skills;
        [MessagePackMember(12)]
        public CardInherencesResponseData[] inherences;
        /// <summary>
        /// カード素材ID
        /// </summary>
        [MessagePackMember(13)]
        public string material;
        [MessagePackMember(14)]
        public int sequence;
        /// <summary>
        /// 売却ポイント
        /// </summary>
        [MessagePackMember(15)]
        public int sell_point;
        /// <summary>
        /// 武器リソースID
        /// </summary>
        [MessagePackMember(16)]
        public string weapon_resource_id;
        /// <summary>
        /// 初期パラメータ (Lv1)
        /// </summary>
        [MessagePackMember(17)]
        public CardInitialParameterResponseData initial_parameter;
    }

    [Serializable]
    public class CardInitialParameterResponseData {
        [MessagePackMember(0)]
        public int health;
        [MessagePackMember(1)]
        public int attack;
        [MessagePackMember(2)]
        public int defense;
        [MessagePackMember(3)]
        public int speed;
    }

    /// <summary>
    /// The dress a card wears for one dress type (dress_type is the DressType name).
    /// </summary>
    [Serializable]
    public class CardDressesResponseData {
        [MessagePackMember(0)]
        public string dress_type;
        [MessagePackMember(1)]
        public string dress_id;
    }

    /// <summary>
    /// An inherence of the card and the phase it opens at.
    /// </summary>
    [Serializable]
    public class CardInherencesResponseData {
        [MessagePackMember(0)]
        public string inherence_id;
        [MessagePackMember(1)]
        public int phase;
    }
}
