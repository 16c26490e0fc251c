/*
 * Carries the server's single success flag for a favorite on/off request, decoded from
 * MessagePack.
 */
using System;
using MsgPack.Serialization;


namespace Dalnomex.Api
{
    [Serializable]
    public class FavoriteSetResponseDto {

        /// <summary>
        /// [ 02 - お気に入りのON/OFF設定 ]処理成功したら true
        /// </summary>
        [MessagePackMember(0)]
        public bool success;


    }
}
