/*
 * Wraps a mission event master record. Most values are read from the stored record each time they
 * are accessed. The term and message parts, the resource id and the icon id are taken once at
 * construction. MissionEventTermInfo decides whether the current time is inside the event period.
 * It treats an all-zero period as always open and passes any other period to the time info from
 * DalnomexDataManager.
 */
using Dalnomex.Api;

namespace Network
{
    public class MissionEventInfo
    {
        public MissionEventInfo(MissionEventMasterResponseData dto)
        {
            this.dto = dto;

            // A null term is accepted: MissionEventTermInfo then leaves start and end at 0, and
            // isInTerm reports true.
            this.term = new MissionEventTermInfo(dto.term);
            // The message wrapper stores dto.message as given, so a null message only fails when
            // before or after is read.
            this.message = new MissionEventMessageInfo(dto.message);
            this.resourceId = dto.resource_id;
            this.iconId = dto.icon;
        }

        private MissionEventMasterResponseData dto { get; set; }

        public string missionEventId { get { return dto.mission_event_id; } }
        public RewardDto rewards { get { return dto.rewards; } }
        public MissionEventTermInfo term { get; private set; }
        public MissionEventMessageInfo message { get; private set; }
        public string resourceId { get; private set; }
        public string iconId { get; private set; }
        public string name { get { return dto.name; } }


        public string unlockMissionEventid { get { return dto.unlock_mission_event_id; } }
    }

    public class MissionEventTermInfo
    {
        public MissionEventTermInfo(MissionEventTermResponseData dto)
        {
            if (dto != null)
            {
                start   = dto.start;
                end     = dto.end;
            }
        }

        /// <summary>
        /// 開始時刻(タイムスタンプ)
        /// </summary>
        public ulong start { get; private set; }

        /// <summary>
        /// 終了時刻(タイムスタンプ)
        /// </summary>
        public ulong end { get; private set; }

        /// <summary>
        /// 期間内かどうか
        /// </summary>
        public bool isInTerm
        {
            get
            {
                // The check applies only when both bounds are zero. A zero start with a nonzero
                // end still goes to the time check.
                if (start == 0 && end == 0)
                    return true;
                return DalnomexDataManager.GetTimeInfo().IsTargetInside(start, end);
            }
        }
    }

    public class MissionEventMessageInfo
    {
        public MissionEventMessageInfo(MissionEventMessageResponseData dto)
        {
            this.dto = dto;
        }

        private MissionEventMessageResponseData dto { get; set; }

        /// <summary>
        /// before and after are read from the stored record on each access.
        /// </summary>
        public string before { get { return dto.before; } }
        public string after { get { return dto.after; } }
    }
}
