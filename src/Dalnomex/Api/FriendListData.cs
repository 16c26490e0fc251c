using System;
using MsgPack.Serialization;


namespace Dalnomex.Api
{
    /// <summary>
    /// follows and followers are separate arrays, each with its own limit at indices 2 and 3, so a
    /// full list on one side says nothing about the other.
    /// </summary>
    [Serializable]
    public class FriendListResponseDto {

        /// <summary>
        /// [ 02 - 自分のフォロー（自分からフレンド申請した人） ]の情報
        /// </summary>
        [MessagePackMember(0)]
        public FriendListFollowsResponseData[] follows;
        /// <summary>
        /// [ 02 - 自分のフォロワー（自分へフレンド申請している人） ]の情報
        /// </summary>
        [MessagePackMember(1)]
        public FriendListFollowersResponseData[] followers;
        /// <summary>
        /// フォロー可能な上限最大数
        /// </summary>
        [MessagePackMember(2)]
        public int follow_limit;
        /// <summary>
        /// フォロワー可能な上限最大数
        /// </summary>
        [MessagePackMember(3)]
        public int follower_limit;


    }

    /// <summary>
    /// A follower entry pairs the user with the card that user shows; user and card are separate
    /// nested members.
    /// </summary>
    [Serializable]
    public class FriendListFollowersResponseData {

        /// <summary>
        /// [ 03 - フレンドのユーザー情報 ]
        /// </summary>
        [MessagePackMember(0)]
        public FriendListFollowersUserResponseData user;
        /// <summary>
        /// [ 03 - フレンドの選択カード ]
        /// </summary>
        [MessagePackMember(1)]
        public FriendListFollowersCardResponseData card;

    }

    /// <summary>
    /// Card shown by a follower. card_id refers to master data, while user_card_id refers to the
    /// player's own copy; the two are not interchangeable.
    /// </summary>
    [Serializable]
    public class FriendListFollowersCardResponseData {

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
        /// Nested object holding three skill levels, decoded from index 7.
        /// </summary>
        [MessagePackMember(7)]
        public FriendListFollowersCardSkillLevelsResponseData skill_levels;


    }

    /// <summary>
    /// Exactly three skill slots, held as fixed fields rather than an array, so adding a slot means
    /// a new member index.
    /// </summary>
    [Serializable]
    public class FriendListFollowersCardSkillLevelsResponseData {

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
    /// User block of a follower. Field order and types match the follows and search user blocks, so
    /// keep all three aligned.
    /// </summary>
    [Serializable]
    public class FriendListFollowersUserResponseData {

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
        /// Relationship to this user, decoded as GameEnum.FriendStatus, so the server's value has
        /// to map onto that enum.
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

    /// <summary>
    /// A follow entry pairs the followed user with the card that user is using.
    /// </summary>
    [Serializable]
    public class FriendListFollowsResponseData {

        /// <summary>
        /// [ 03 - フォロー相手のユーザー情報 ]
        /// </summary>
        [MessagePackMember(0)]
        public FriendListFollowsUserResponseData user;
        /// <summary>
        /// [ 03 - フォロー相手の使用カード情報 ]
        /// </summary>
        [MessagePackMember(1)]
        public FriendListFollowsCardResponseData card;

    }

    /// <summary>
    /// Card of a followed user; same layout as the follower card.
    /// </summary>
    [Serializable]
    public class FriendListFollowsCardResponseData {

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
        /// Skill levels of this card, decoded from index 7.
        /// </summary>
        [MessagePackMember(7)]
        public FriendListFollowsCardSkillLevelsResponseData skill_levels;


    }

    /// <summary>
    /// Three fixed skill slots, matching the follower variant.
    /// </summary>
    [Serializable]
    public class FriendListFollowsCardSkillLevelsResponseData {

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
    /// User block of a followed user. last_login is a ulong holding a unix timestamp when it comes
    /// from the server.
    /// </summary>
    [Serializable]
    public class FriendListFollowsUserResponseData {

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
        /// Relationship to this user as GameEnum.FriendStatus.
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
