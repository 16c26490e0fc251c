/*
 * Carries start, end and close as unsigned 64-bit fields in MsgPack slots 0 to 2, with no ordering
 * among them enforced.
 */
using System;
using MsgPack;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    [Serializable]
    public class EventGetTermResponseData
    {
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public ulong start;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public ulong end;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public ulong close;
    }
}
