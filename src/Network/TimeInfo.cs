/*
 * Keeps a client-side estimate of server time and answers time questions against it.
 * UpdateServerTime pairs a server timestamp with the local clock, and Now adds the local time
 * elapsed since then. Every period, today and remaining-time check below reads that shared offset.
 * Login times stored by UpdateLoginTime feed CheckChangeDate, and the day checks convert through
 * TimeUtility's JST helpers.
 */
using UnityEngine;
using Dalnomex.Api;
using TalsaRa;
using System;

namespace Network
{
    public class TimeInfo
    {
        /// <summary> 秒 </summary>
        const ulong _seconds = 1000;

        /// <summary> 分 </summary>
        const ulong _min = 60000;

        /// <summary> 時間 </summary>
        const ulong _hour = 3600000;

        /// <summary> 日 </summary>
        const ulong _day = 86400000;

        // サーバと差分を取得するため
        ulong _serverTime = 0;

        // サーバと差分を取得するためのローカル時間
        ulong _localTime = 0;

        // 直近サーバアクセスした時間
        ulong _lastAccessTime = 0;

        // ログインした時間
        ulong _lastLoginTime = 0;

        // 次回のデイリーイベント時間
        ulong _nextLoginTime = 0;

        /// <summary>
        /// 現在の時刻
        /// </summary>
        public ulong Now {
            get {
                var localNow = TimeUtility.GetLocalUnix();
                // This is the server time at the last sync plus the local time elapsed since. For
                // example, server 1,000,000 synced when local was 500,000, with local now at
                // 503,000, gives 1,003,000. Before any UpdateServerTime both stored values are
                // zero, so this is just the local time.
                return _serverTime + ( localNow - _localTime );
            }
        }

        public ulong LoginTime {
            get {
                return _lastLoginTime;
            }
        }

        public ulong NextLoginTime {
            get {
                return _nextLoginTime;
            }
        }

        /// <summary>
        /// Takes the largest positive unit of target minus Now, from days down to seconds, and
        /// formats it through the rest_* localization keys; 1 day 3 hours left gives the day text
        /// with 1. When no larger component is positive, the seconds check alone decides between
        /// the seconds text and an empty string.
        /// </summary>
        public string GetRestTimeText( ulong targetTime )
        {
            DateTime t1 = TimeUtility.ConvertUnixToUTC( targetTime );
            DateTime t2 = TimeUtility.ConvertUnixToUTC( Now);
            TimeSpan rt = t1 - t2;
            if( rt.Days > 0 ) return Localization.Format( "rest_day", rt.Days );
            if( rt.Hours > 0 ) return Localization.Format( "rest_hour", rt.Hours );
            if( rt.Minutes > 0 ) return Localization.Format( "rest_minute", rt.Minutes );
            if( rt.Seconds >= 0 ) return Localization.Format( "rest_second", rt.Seconds );
            return string.Empty;
        }

        /// <summary>
        /// The argument is in milliseconds: 90000 gives 1 minute, and anything
        /// under 1000 gives an empty string.
        /// </summary>
        public string GetRemainTime( ulong milliseconds )
        {
            if (milliseconds >= _day)
            {
                // Integer division truncates and only the largest reached unit is shown, so
                // 90,000,000 ms (one 86,400,000 day plus change) gives 1 with the day suffix.
                ulong value = (milliseconds / _day);
                return value.ToString() + Localize.Get("system.time.day");
            }
            else if (milliseconds >= _hour)
            {
                ulong value = (milliseconds / _hour);
                return value.ToString() + Localize.Get("system.time.hour");
            }
            else if (milliseconds >= _min)
            {
                ulong value = (milliseconds / _min);
                return value.ToString() + Localize.Get("system.time.minute");
            }
            else if (milliseconds >= _seconds)
            {
                ulong value = (milliseconds / _seconds);
                return value.ToString() + Localize.Get("system.time.second");
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// A null span counts as always active. Otherwise only the "now" type is checked against
        /// its bounds, and every other type gives false.
        /// </summary>
        public bool IsTargetInside( CommonSpanDto span )
        {
            if( span == null ) return true;

            if( span.type == "now" )
            {
                if( IsTargetInside( span.start, span.end ) )
                    return true;
            }
            return false;
        }
        
        public bool IsTargetInside( ulong start, ulong end )
        {
            // A zero bound leaves that side open. Start is inclusive and end exclusive, so with
            // start 100 and end 200 the range holds at 100 but not at 200.
            ulong now = Now;
            bool isStart = start == 0 || start <= now;
            bool isBeforeEnd = end == 0 || end > now;
            return isStart && isBeforeEnd;
        }

        /// <summary>
        /// Same rule as the span overload, applied to condition time data.
        /// </summary>
        public bool IsTargetInside( ConditionTimeResponseData time )
        {
            if( time == null ) return true;

            if( time.type == "now" )
            {
                if( IsTargetInside( time.start, time.end ) )
                    return true;
            }
            return false;
        }
        
        /// <summary>
        /// デイリー変わる時間かどうか
        /// </summary>
        public bool CheckChangeDate()
        {
            var now = Now;
            // True once the next login time is reached, or when Now falls before the recorded
            // login time. Before UpdateLoginTime both fields are zero, so any Now passes the first
            // test and this stays true.
            if( now >= _nextLoginTime || now < _lastLoginTime )
                return true;
            return false;
        }

        /// <summary>
        /// 今日の判定
        /// </summary>
        public bool IsToday( ulong target )
        {
            // Converts the raw timestamp first; the DateTime overload expects a value already
            // converted the same way.
            return IsToday( TimeUtility.ConvertUnixToJST( target ) );
        }

        /// <summary>
        /// 今日の判定
        /// </summary>
        public bool IsToday( DateTime target )
        {
            // Compares calendar dates only, ignoring the time of day.
            return TimeUtility.ConvertUnixToJST( Now ).Date == target.Date;
        }

        /// <summary>
        /// ゲーム内の判定で今日かどうか.
        /// </summary>
        public bool IsTodayOnGame( ulong target )
        {
            return IsTodayOnGame( TimeUtility.ConvertUnixToJST( target ) );
        }

        /// <summary>
        /// ゲーム内の判定で今日かどうか.
        /// </summary>
        public bool IsTodayOnGame( DateTime target )
        {
            // A game day starts at DAILY_CHECK_HOUR rather than midnight. Take a check hour of 5
            // for illustration: now at 10:00 and target at 03:00 the next calendar day fall in one
            // game day, while 04:00 and 06:00 on the same date do not.
            DateTime now = TimeUtility.ConvertUnixToJST( Now );

            if( now.Date == target.Date )
            {
                return ( now.Hour >= GameDefine.DAILY_CHECK_HOUR && target.Hour >= GameDefine.DAILY_CHECK_HOUR) ||
                       ( now.Hour < GameDefine.DAILY_CHECK_HOUR && target.Hour < GameDefine.DAILY_CHECK_HOUR );
            }
            
            // Target on the following calendar date is the same game day only if now is at or past
            // the boundary and target is before it.
            var tone = now.AddDays(1);
            if( tone.Date == target.Date )
            {
                return now.Hour >= GameDefine.DAILY_CHECK_HOUR && target.Hour < GameDefine.DAILY_CHECK_HOUR;
            }

            // Target on the previous calendar date is the mirror case. Dates two or more days
            // apart give false.
            if( now.Date == target.AddDays(1).Date )
            {
                return target.Hour >= GameDefine.DAILY_CHECK_HOUR && now.Hour < GameDefine.DAILY_CHECK_HOUR;
            }

            return false;
        }

        //年月時間からUnixTimeを取得
        public ulong GetUnixTime( int year, int month, int day, int hour, int minute, int second)
        {
            // The DateTime constructor throws for out-of-range parts such as month 13. A valid
            // date is handed unchanged to ConvertJSTToUnix.
            var date = new DateTime(year, month, day, hour, minute, second);
            return TalsaRa.TimeUtility.ConvertJSTToUnix(date);
        }

		//サーバー時刻更新
        public void UpdateServerTime( ulong serverTime )
        {
            // Both values are taken together so that Now measures local time elapsed from this
            // exact sync point.
            _serverTime = serverTime;
            _localTime = TimeUtility.GetLocalUnix();
        }

        //最後にAPIアクセスした時間更新
        public void UpdateLastAccessTime()
        {
            _lastAccessTime = Now;
        }

        public void UpdateLoginTime()
        {
            // Stores the current estimate together with the next daily time taken from the user
            // data returned by DalnomexDataManager.GetUser().
            UpdateLoginTime( Now, DalnomexDataManager.GetUser().nextDateTime );
        }

        public void UpdateLoginTime( ulong now, ulong nextLoginTime )
        {
            _lastLoginTime = now;
            _nextLoginTime = nextLoginTime;

            ulong localNow = TimeUtility.GetLocalUnix();
            // Logs the local time next to its JST round trip through TimeUtility as a warning; the
            // stored values are not affected.
            UnityEngine.Debug.LogWarning("Now:" + localNow + " Now" + TimeUtility.ConvertJSTToUnix(TimeUtility.ConvertUnixToJST(localNow)) );
        }
    }
}
