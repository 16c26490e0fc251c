/*
 * Holds a target user id and a friend status for MessagePack serialization.
 */
using System;
using JsonFx.Json;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    [Serializable]
    public class FriendFollowResponseDto
    {
        /// <summary>
        /// Indices fix serialized positions, so renumbering breaks existing payloads.
        /// </summary>
        [MessagePackMember(0)]
        public string target_user_id;
        [MessagePackMember(1)]
        public GameEnum.FriendStatus friend_status;
    }
}
