/*
 * Holds one promotion text with an unsigned 64-bit start and end, placed in MsgPack slots 0 to 2
 * by member ID.
 */
using System;
using MsgPack;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    [Serializable]
    public class EventGetPromotionTextsResponseData
    {
        /// <summary>
        /// Promotion Text
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public string text;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public ulong start;

        /// <summary>
        /// Nothing here checks that end is not earlier than start.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public ulong end;
    }
}
