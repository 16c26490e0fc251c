/*
 * Wraps one integer friend count, read from MessagePack member key 0 of the reply.
 */
using System;
using MsgPack.Serialization;


namespace Dalnomex.Api
{
    [Serializable]
    public class FriendCountResponseDto {

        /// <summary>
        /// [ 02 - フレンド数 ]
        /// </summary>
        [MessagePackMember(0)]
        public int count;


    }
}
