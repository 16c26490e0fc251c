using GameEnum;





namespace Network

{

    /// <summary>
    /// Holds the follow and follower lists as given; they may be null.
    /// </summary>
    public class FriendListDto

    {

        public System.Collections.Generic.List<FollowDto> follows;

        public System.Collections.Generic.List<FollowerDto> followers;



        public FriendListDto(System.Collections.Generic.List<FollowDto> followListDto,

            System.Collections.Generic.List<FollowerDto> followerListDto)

        {

            this.follows = followListDto;

            this.followers = followerListDto;

        }

    }



    /// <summary>
    /// One friend entry: the user profile plus the card they show.
    /// </summary>
    public class FriendDto

    {

        public FriendUserDto user;

        public FriendCardDto card;

    }



    public class FriendUserDto

    {

        // APIのレスポンスに存在

        public FriendUserDto()

        {



        }



        /// <summary>

        /// Gets or sets the birthday.

        /// </summary>

        /// <value>The birthday.</value>

        public string birthday { get; set; }



        /// <summary>

        /// Gets or sets the name.

        /// </summary>

        /// <value>The name.</value>

        public string name { get; set; }



        /// <summary>
        /// Flags and rank come straight from the API response as they are.
        /// </summary>
        public bool is_new_friend { get; set; }



        public int rank { get; set; }



        public bool is_favorite { get; set; }



        /// <summary>

        /// Gets or sets the user identifier.

        /// </summary>

        /// <value>The user identifier.</value>

        public string user_id { get; set; }



        /// <summary>

        /// Gets or sets the message.

        /// </summary>

        /// <value>The message.</value>

        public string message { get; set; }



        /// <summary>
        /// Last login time as an unsigned 64-bit value.
        /// </summary>
        public ulong last_login { get; set; }



        public FriendStatus friend_status { get; set; }

    }



    public class FriendCardDto

    {

        public FriendCardDto()

        {

            // APIのレスポンスに存在

        }



        /// <summary>

        /// 属性

        /// </summary>

        public Attribute attribute { get; set; }



        /// <summary>

        /// カードID

        /// </summary>

        public string card_id { get; set; }



        /// <summary>

        /// レアリティ

        /// </summary>

        public int rarity { get; set; }



        /// <summary>

        /// Gets or sets the type of the card.

        /// </summary>

        /// <value>The type of the card.</value>

        public CardType type { get; set; }



        /// <summary>

        /// ユーザーカードID

        /// </summary>

        public string user_card_id { get; set; }

    }



    // 名前をFriendDtoにすると、使用すると変更になる兼ね合いで設定

    public class FollowDto : FriendDto { }



    /// <summary>
    /// Empty subclasses only tell follows and followers apart by type.
    /// </summary>
    public class FollowerDto : FriendDto { }



    /// <summary>
    /// Follow and follower lists as the API returns them.
    /// </summary>
    public class FriendGetDto

    {

        public System.Collections.Generic.List<FollowDto> follows;

        public System.Collections.Generic.List<FollowerDto> followers;

    }



    /// <summary>
    /// Same shape as FriendDto, used for a search result.
    /// </summary>
    public class FriendSearchDto

    {

        public FriendUserDto user;

        public FriendCardDto card;

    }

}
