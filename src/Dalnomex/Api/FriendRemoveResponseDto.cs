using System;
using MsgPack.Serialization;


namespace Dalnomex.Api
{
    /// <summary>
    /// Returns the removed user's ID along with the relationship that remains afterwards, which may
    /// still be follower or follow rather than nothing.
    /// </summary>
    [Serializable]
    public class FriendRemoveResponseDto {

        /// <summary>
        /// [ 02 - フレンド削除 ]解除された相手のユーザーID
        /// </summary>
        [MessagePackMember(0)]
        public string target_user_id;
        /// <summary>
        /// [ 02 - フレンド削除 ]現在自分と相手の関係
        /// == POSSIBLE_VALUES ==
        /// (* フレンドのステータス
        ///    * 1. follower
        ///    * 2. follow
        ///    * 3. friend)
        /// </summary>
        [MessagePackMember(1)]
        public GameEnum.FriendStatus friend_status;


    }
}
