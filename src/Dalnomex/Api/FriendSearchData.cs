using System;
using MsgPack.Serialization;


namespace Dalnomex.Api
{
    /// <summary>
    /// A search hit holds exactly one user and one card, not a list.
    /// </summary>
    [Serializable]
    public class FriendSearchResponseDto {

        /// <summary>
        /// Found user's profile at index 0.
        /// </summary>
        [MessagePackMember(0)]
        public FriendSearchUserResponseData user;
        /// <summary>
        /// Card shown by the found user at index 1.
        /// </summary>
        [MessagePackMember(1)]
        public FriendSearchCardResponseData card;
        
    }

    /// <summary>
    /// Card of a searched user; same layout as the friend-list cards.
    /// </summary>
    [Serializable]
    public class FriendSearchCardResponseData {

        /// <summary>
        /// masterDataのカードID
        /// </summary>
        [MessagePackMember(0)]
        public string card_id;
        /// <summary>
        /// userCardDataのカードID
        /// </summary>
        [MessagePackMember(1)]
        public string user_card_id;
        /// <summary>
        /// サーバーで定義された属性
        /// == POSSIBLE_VALUES ==
        /// (* 属性
        ///    * 1.大人っぽい 2.わくわく 3.クール 4.キュート 5.カリスマ 6.ピュア)
        /// </summary>
        [MessagePackMember(2)]
        public GameEnum.Attribute attribute;
        /// <summary>
        /// カードの種類
        /// == POSSIBLE_VALUES ==
        /// (* カードの種類
        ///    * 0.normal 1.ascension 2.training)
        /// </summary>
        [MessagePackMember(3)]
        public GameEnum.CardType card_type;
        /// <summary>
        /// サーバーで定義されたレアリティ
        /// </summary>
        [MessagePackMember(4)]
        public int rarity;
        /// <summary>
        /// サーバーで定義されたフェイズ（限界突破回数）
        /// </summary>
        [MessagePackMember(5)]
        public int phase;
        /// <summary>
        /// サーバーで定義されたカードレベル
        /// </summary>
        [MessagePackMember(6)]
        public int level;
        /// <summary>
        /// Skill levels of the card, decoded from index 7.
        /// </summary>
        [MessagePackMember(7)]
        public FriendSearchCardSkillLevelsResponseData skill_levels;


    }

    /// <summary>
    /// Three fixed skill slots.
    /// </summary>
    [Serializable]
    public class FriendSearchCardSkillLevelsResponseData {

        /// <summary>
        /// Level of the first skill slot.
        /// </summary>
        [MessagePackMember(0)]
        public int skill1;
        /// <summary>
        /// Level of the second skill slot.
        /// </summary>
        [MessagePackMember(1)]
        public int skill2;
        /// <summary>
        /// Level of the third skill slot.
        /// </summary>
        [MessagePackMember(2)]
        public int skill3;
        
    }

    /// <summary>
    /// Searched user's profile; same member order as the friend-list user blocks.
    /// </summary>
    [Serializable]
    public class FriendSearchUserResponseData {

        /// <summary>
        /// ユーザーのユーザーID
        /// </summary>
        [MessagePackMember(0)]
        public string user_id;
        /// <summary>
        /// ユーザーの名前
        /// </summary>
        [MessagePackMember(1)]
        public string name;
        /// <summary>
        /// Free-text message string at index 2.
        /// </summary>
        [MessagePackMember(2)]
        public string message;
        /// <summary>
        /// サーバーが持っている誕生日 MM_DD形式
        /// </summary>
        [MessagePackMember(3)]
        public string birthday;
        /// <summary>
        /// サーバーが持っているプレイヤーのグレードID
        /// </summary>
        [MessagePackMember(4)]
        public string grade_id;
        /// <summary>
        /// Current relationship to the searched user.
        /// </summary>
        [MessagePackMember(5)]
        public GameEnum.FriendStatus friend_status;
        /// <summary>
        /// 順位
        /// </summary>
        [MessagePackMember(6)]
        public int rank;
        /// <summary>
        /// 最終ログイン時間。サーバーから取得する場合は unix timestamp
        /// </summary>
        [MessagePackMember(7)]
        public ulong last_login;
        /// <summary>
        /// Whether this user is marked as a favourite.
        /// </summary>
        [MessagePackMember(8)]
        public bool is_favorite;
        /// <summary>
        /// 相手からの新規フレンド申請があるかどうか
        /// </summary>
        [MessagePackMember(9)]
        public bool is_new_friend;
        
    }
}
