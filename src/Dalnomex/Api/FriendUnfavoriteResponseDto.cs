/*
 * Decodes the reply to unfavoriting a friend; its single success flag sits at MessagePack key 0.
 */
using System;
using MsgPack.Serialization;


namespace Dalnomex.Api
{
    [Serializable]
    public class FriendUnfavoriteResponseDto {

        /// <summary>
        /// [ 02 - お気に入り ]お気に入り設定
        /// </summary>
        [MessagePackMember(0)]
        public bool success;


    }
}
