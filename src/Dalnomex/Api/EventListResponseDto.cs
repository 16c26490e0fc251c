/*
 * Models the event list response as a single array of entries, each with id, name, area, logo
 * resource, a term, a story and a flag. term and story are nested objects, so on an entry where
 * either is unset it is null and must be checked before reading its start or end.
 */
using System;
using MsgPack;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    [Serializable]
    public class EventListResponseDto
    {
        /// <summary>
        /// 一覧
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public EventListListResponseData[] list;
    }

    /// <summary>
    /// One event entry; every string member is null on a new instance.
    /// </summary>
    [Serializable]
    public class EventListListResponseData
    {
        /// <summary>
        /// イベントID
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public string event_id;

        /// <summary>
        /// イベント名
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public string name;

        /// <summary>
        /// エリアID
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public string area_id;

        /// <summary>
        /// 開催期間
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 3)]
        public EventListListTermResponseData term;

        /// <summary>
        /// ストーリー
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 4)]
        public EventListListStoryResponseData story;

        /// <summary>
        /// ロゴリソースID
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 5)]
        public string logo_resource_id;

        /// <summary>
        /// False on a new instance.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 6)]
        public bool has_no_top;
    }

    /// <summary>
    /// Holds a start and end for the story part of an event.
    /// </summary>
    [Serializable]
    public class EventListListStoryResponseData
    {
        /// <summary>
        /// Story start and end are strings, unlike the ulong fields in term, so they cannot be
        /// compared numerically without parsing.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public string start;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public string end;
    }

    /// <summary>
    /// Matches EventGetTermResponseData member for member, but the two types are unrelated and
    /// cannot be assigned to each other.
    /// </summary>
    [Serializable]
    public class EventListListTermResponseData
    {
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public ulong start;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public ulong end;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public ulong close;
    }
}
