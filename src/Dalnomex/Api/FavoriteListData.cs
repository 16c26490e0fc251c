/*
 * Decodes a favorites reply into an array of entries, each wrapping one character id, plus a
 * separate emptiness flag.
 */
using System;
using MsgPack.Serialization;


namespace Dalnomex.Api
{
    /// <summary>
    /// Renumbering the MessagePackMember keys shifts the packed positions and breaks decoding.
    /// </summary>
    [Serializable]
    public class FavoriteListResponseDto {

        /// <summary>
        /// [ 02 - お気に入り ]情報
        /// </summary>
        [MessagePackMember(0)]
        public FavoriteListListResponseData[] list;
        /// <summary>
        /// リストが空かどうか
        /// </summary>
        [MessagePackMember(1)]
        public bool is_actually_empty;


    }

    [Serializable]
    public class FavoriteListListResponseData {

        /// <summary>
        /// お気に入りしているキャラクターのID
        /// </summary>
        [MessagePackMember(0)]
        public string character_id;
        
    }
}
