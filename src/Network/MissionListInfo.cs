/*
 * Builds the player's mission list from a list response. Missions from every category except EVENT
 * go into a dictionary keyed by category. The EVENT category is split into MissionListEventInfo
 * groups, one per event. Lookups by type, id or event scan linearly. Each MissionListDetailInfo
 * holds its own progress and status, which Proceed can advance. Master data for a mission or event
 * is fetched from DalnomexDataManager every time the mission or masterInfo property is read, and
 * is never cached.
 */
using Dalnomex.Api;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Network
{
    /// <summary>
    /// ミッションリスト情報
    /// </summary>
    public class MissionListInfo
    {
        /// <summary>
        /// Holds one list per non-EVENT category. Event missions are kept only in missionEvents.
        /// </summary>
        private Dictionary<GameEnum.MissionCategory, List<MissionListDetailInfo>> missions;
        private List<MissionListEventInfo> missionEvents;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dto"></param>
        public MissionListInfo(MissionListResponseDto dto)
        {
            missions = new Dictionary<GameEnum.MissionCategory, List<MissionListDetailInfo> >();
            missionEvents = new List<MissionListEventInfo>();
            // A null response or null missions leaves both collections empty, so the getters
            // return empty lists or null instead of throwing.
            if (dto == null || dto.missions == null) { return; }

            foreach(var data in dto.missions)
            {
                var category = GameEnumExtend.Parse<GameEnum.MissionCategory>(data.category);
                if(category == GameEnum.MissionCategory.EVENT)
                {
                    //イベントミッションの場合
                    if(data.event_list != null)
                    {
                        foreach (var evt in data.event_list)
                        {
                            missionEvents.Add(new MissionListEventInfo(evt));
                        }
                    }
                }
                else
                {
                    //通常ミッションの場合
                    var list = new List<MissionListDetailInfo>();
                    if (data.list != null)
                    {
                        foreach (var detail in data.list)
                        {
                            list.Add(new MissionListDetailInfo(detail));
                        }
                    }

                    // Dictionary.Add throws if the response repeats a non-EVENT category. A
                    // category with a null list still gets an empty entry.
                    missions.Add(category, list);
                }
            }
        }

        /// <summary>
        /// ミッションを取得(種別指定)
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public MissionListDetailInfo GetMission(GameEnum.MissionType type)
        {
            // Returns the first match in the dictionary's enumeration order. Each comparison
            // resolves master data again through the mission property.
            foreach (var list in missions.Values)
            {
                foreach(var mission in list)
                {
                    if (mission.mission.detail.missionType == type)
                    {
                        return mission;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// ミッションを取得(ミッションID指定)
        /// </summary>
        /// <param name="missionId"></param>
        /// <returns></returns>
        public MissionListDetailInfo GetMission(string missionId)
        {
            foreach (var list in missions.Values)
            {
                foreach (var mission in list)
                {
                    // String == compares by value, so any mission with an equal id matches. Event
                    // missions are not searched.
                    if (mission.mission.id == missionId)
                    {
                        return mission;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// ミッションリストを取得
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public List<MissionListDetailInfo> GetMissions(GameEnum.MissionCategory category)
        {
            List<MissionListDetailInfo> list;

            // An unknown category yields an empty list instead of null.
            if (!missions.TryGetValue(category, out list)) { list = new List<MissionListDetailInfo>(); }
            
            // Returns a copy, so callers can reorder or remove items without changing the stored
            // list. The items themselves are shared.
            return new List<MissionListDetailInfo>(list);
        }

        /// <summary>
        /// イベントミッションリストを取得
        /// </summary>
        /// <returns></returns>
        public List<MissionListEventInfo> GetEvents()
        {   
            // This is a shallow copy as well: the event objects are shared with this instance.
            return new List<MissionListEventInfo>(missionEvents);
        }

        /// <summary>
        /// イベントミッションを取得
        /// </summary>
        /// <param name="eventId"></param>
        /// <returns></returns>
        public MissionListEventInfo GetEvent(string eventId)
        {
            foreach (var list in missionEvents)
            {
                // Returns the first event with an equal id, or null when none matches.
                if (list.missionEventId.Equals(eventId))
                {
                    return list;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// ミッションイベントリスト情報
    /// </summary>
    public class MissionListEventInfo
    {
        /// <summary>
        /// Builds one event's mission group and, in a single pass, counts received missions and
        /// complete-type missions and notes whether any mission is waiting to be received.
        /// </summary>
        public MissionListEventInfo(MissionListMissionsEventListResponseData data)
        {
            missionEventId = data.mission_event_id;
            locked = data.locked;
            allReceived = data.all_received;
            list = new List<MissionListDetailInfo>();

            int received = 0;
            int complete = 0;
            foreach (var tmp in data.list)
            {
                MissionListDetailInfo detail = new MissionListDetailInfo(tmp);
                list.Add(detail);
                
                //めでたくクリア
                if (detail.status == GameEnum.MissionStatus.received && detail.mission.detail.missionType != GameEnum.MissionType.complete){
                    // Counts only received missions that are not the complete-type entry, so the
                    // special mission never raises the numerator.
                    received++;
                }

                //「クリア！」に伴って挿入される専用ミッションはカウントしない
                if (detail.mission.detail.missionType == GameEnum.MissionType.complete)
                {
                    complete++;
                }

                //未回収が存在するか
                if (!hasClearedMission)
                {
                    // Once one cleared mission is found, the flag stays true and later entries are
                    // not checked for it.
                    if (detail.status == GameEnum.MissionStatus.cleared){
                        hasClearedMission = true;
                    }
                }
            }
            
            //ミッション進捗率
            progress = new Tuple<int, int>(received, list.Count - complete);
        }

        /// <summary>
        /// ミッションイベントID
        /// </summary>
        public string missionEventId { get; private set; }

        /// <summary>
        /// ロック状態
        /// </summary>
        public bool locked { get; private set; }

        /// <summary>
        /// 全ミッション回収済み
        /// </summary>
        public bool allReceived { get; private set; }
        /// <summary>
        /// Entries keep the response order. Both GetMission here and the received and complete
        /// counts depend on this list.
        /// </summary>
        public List<MissionListDetailInfo> list { get; private set; }

        /// <summary>
        /// ミッション達成数
        /// </summary>
        public Tuple<int, int> progress { get; private set; }

        /// <summary>
        /// マスター情報
        /// </summary>
        public MissionEventInfo masterInfo
        {
            get
            {
                // Looked up in master data on every access and not cached.
                return DalnomexDataManager.GetMaster().GetMissionEventInfo(missionEventId);
            }
        }

        /// <summary>
        /// クリア済みミッションが存在するか
        /// </summary>
        public bool hasClearedMission { get; private set; }

        /// <summary>
        /// ミッションの取得
        /// </summary>
        public MissionListDetailInfo GetMission(string missionId)
        {
            // Find returns the first entry with an equal id, or null when none matches.
            return list.Find(m => m.mission.id == missionId);
        }
    }

    /// <summary>
    /// ミッション詳細情報
    /// </summary>
    public class MissionListDetailInfo
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data">通常ミッション用</param>
        public MissionListDetailInfo(MissionListMissionsListResponseData data)
        {
            // This constructor and the event constructor below map the same five fields from two
            // different response types.
            id = data.mission_id;
            progress = data.progress;
            isComplete = data.is_complete;
            status = GameEnumExtend.Parse<GameEnum.MissionStatus>(data.status);
            isDaily = data.is_daily;
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data">イベントミッション用</param>
        public MissionListDetailInfo(MissionListMissionsEventListListResponseData data)
        {
            id = data.mission_id;
            progress = data.progress;
            isComplete = data.is_complete;
            status = GameEnumExtend.Parse<GameEnum.MissionStatus>(data.status);
            isDaily = data.is_daily;
        }

        /// <summary>
        /// ミッションID
        /// </summary>
        public string id { get; private set; }

        /// <summary>
        /// ミッションマスター情報
        /// </summary>
        public MissionInfo mission
        {
            get
            {
                // Resolved from master data on every access. Callers such as progressComplete and
                // Proceed trigger a lookup each time.
                return DalnomexDataManager.GetMaster().GetMissionInfo(id);
            }
        }

        /// <summary>
        /// 進捗値
        /// </summary>
        public int progress { get; private set; }

        /// <summary>
        /// 達成済みフラグ
        /// </summary>
        public bool isComplete { get; private set; }

        /// <summary>
        /// マスターの進捗値に到達してるかどうか
        /// </summary>
        public bool progressComplete { get { return progress >= mission.detail.value; } }

        /// <summary>
        /// ミッションステータス
        /// </summary>
        public GameEnum.MissionStatus status { get; private set; }

        /// <summary>
        /// デイリーミッション
        /// </summary>
        public bool isDaily { get; private set; }

        /// <summary>
        /// ミッションを進行する
        /// </summary>
        public bool Proceed()
        {
            // Advances the mission by a single step.
            return Proceed(1);
        }

        /// <summary>
        /// ミッションを進行する
        /// </summary>
        /// <param name="progress">進捗値</param>
        public bool Proceed(int progress)
        {
            // アチーブ済みデータには反映しない(reby登録用に登録してから判定用の値を更新)
            if (isComplete) { return false; }

            // Clamps progress to the master target. For example, with a target of 10, a current
            // progress of 8 and a step of 5, progress becomes 10 rather than 13.
            this.progress = Mathf.Min(this.progress + progress, mission.detail.value);

            //達成
            if (mission.detail.value == this.progress)
            {
                isComplete = true;
                // アチーブ報酬けを受け取り可能ステータスへ
                status = GameEnum.MissionStatus.cleared;

                return isComplete;
            }

            return false;
        }
    }
}
