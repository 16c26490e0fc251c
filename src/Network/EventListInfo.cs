/*
 * Keeps the event summaries from the event list response and filters them by the shared current
 * time. Each summary reads its record on access and builds its term and story wrappers on first
 * use. EventListInfo compares those terms with the current time to pick the events that are
 * running or still visible.
 */
namespace Network
{
    using System;
    using System.Collections.Generic;

    using Dalnomex.Api;
    using GameEnum;

    public class EventSummaryInfo
    {
        private EventListListResponseData _dto   = null;
        private EventTermInfo             _term  = null;
        private EventStoryInfo            _story = null;

        public EventSummaryInfo(EventListListResponseData dto)
        {
            this._dto = dto;
        }

        public string               eventId       { get { return this._dto.event_id; } }
        public string               name          { get { return this._dto.name; } }
        /// <summary>
        /// term and story are created on first read and cached in their fields.
        /// </summary>
        public EventTermInfo        term          { get { return this._term ?? (this._term = new EventTermInfo(this._dto.term)); } }
        public EventStoryInfo       story         { get { return this._story ?? (this._story = new EventStoryInfo(this._dto.story)); } }
        public string               areaId        { get { return this._dto.area_id; } }
        public string               logoResourceId { get { return this._dto.logo_resource_id; } }
        public bool                 hasNoTop      { get { return this._dto.has_no_top; } }
    }

    public class EventListInfo
    {
        private List<EventSummaryInfo> _list = new List<EventSummaryInfo>();

        public EventListInfo(EventListResponseDto dto)
        {
            // A null response or list leaves the collection empty, so every lookup finds nothing.
            if (dto == null || dto.list == null)
            {
                return;
            }

            foreach(var d in dto.list)
            {
                this._list.Add(new EventSummaryInfo(d));
            }
        }

        public EventSummaryInfo this[string id]
        {
            get
            {
                // Returns null when no summary has this ID; if IDs repeat, the first match wins.
                return this._list.Find(x => x.eventId.Equals(id));
            }
        }

        public bool Exist(string id)
        {
            return this._list.Exists(x => x.eventId.Equals(id));
        }

        public EventSummaryInfo GetEventInTerm()
        {
            // Returns the first running event in list order, or null when none is running.
            List<EventSummaryInfo> list = this.GetEventsInTerm();
            if (list.Count > 0)
            {
                return list[0];
            }
            return null;
        }

        public List<EventSummaryInfo> GetEventsInTerm()
        {
            var ret = new List<EventSummaryInfo>();

            for (int i = 0; i < this._list.Count; ++i)
            {
                // An event counts as running inside its start to end window, and is dropped once
                // its close time has passed.
                if (DalnomexDataManager.GetTimeInfo().IsTargetInside(this._list[i].term.start, this._list[i].term.end) && !this._list[i].term.IsClosed)
                {
                    ret.Add(this._list[i]);
                }
            }
            return ret;
        }

        public List<EventSummaryInfo> GetVisibleEvents()
        {
            List<EventSummaryInfo> ret = new List<EventSummaryInfo>();

            for (int i = 0; i < this._list.Count; ++i)
            {
                // Uses close instead of end as the window's upper bound, so an event whose end has
                // passed stays visible until its close time.
                if (DalnomexDataManager.GetTimeInfo().IsTargetInside(this._list[i].term.start, this._list[i].term.close))
                {
                    ret.Add(this._list[i]);
                }
            }
            return ret;
        }

        public List<EventSummaryInfo> GetEventsAll()
        {
            // Returns a shallow copy, so callers can reorder or trim it without touching the
            // stored list.
            return new List<EventSummaryInfo>(this._list);
        }

        public EventSummaryInfo GetEventByAreaId(string areaId)
        {
            // Returns the first summary with this area ID, or null when none matches.
            return this._list.Find(x => x.areaId.Equals(areaId));
        }
    }

    public class EventStoryInfo
    {
        private EventListListStoryResponseData _dto = null;

        public EventStoryInfo(EventListListStoryResponseData dto)
        {
            this._dto = dto;
        }

        /// <summary>
        /// Start and end are kept as the raw strings from the response.
        /// </summary>
        public string start { get { return this._dto.start; } }
        public string end { get{ return this._dto.end; } }
    }

    public class EventTermInfo
    {
        /// <summary>
        /// Both constructors copy the same start, end and close times from the two term record
        /// types.
        /// </summary>
        public EventTermInfo(EventListListTermResponseData term)
        {
            this.start = term.start;
            this.end   = term.end;
            this.close = term.close;
        }

        public EventTermInfo(EventGetTermResponseData term)
        {
            this.start = term.start;
            this.end   = term.end;
            this.close = term.close;
        }

        public UInt64 start { get; private set; }
        public UInt64 end   { get; private set; }
        public UInt64 close { get; private set; }

        public bool IsFinished
        {
            get
            {
                // The comparison is strictly less than now, so an end equal to the current time is
                // not yet finished; IsClosed applies the same rule to close.
                return this.end < DalnomexDataManager.GetTimeInfo().Now;
            }
        }

        public bool IsClosed
        {
            get
            {
                return this.close < DalnomexDataManager.GetTimeInfo().Now;
            }
        }
    }
}
