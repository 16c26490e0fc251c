/*
 * Wraps one my-page idle-motion master record and exposes its fields as read-only properties. The
 * conditions value is captured in the constructor, while the id, character, place type and VR flag
 * are read from the stored record on each access. The resource id is derived from the motion id.
 * Equals and GetHashCode give id-based identity for hash-based collections.
 */
using System.Collections.Generic;
using TalsaRa.StringExtension;
using Dalnomex.Api;

namespace Network
{
    public class MypageIdleMotionInfo
    {
        public MypageIdleMotionInfo(MypageIdleMotionMasterResponseData data)
        {
            this.data       = data;
            this.conditions = data.conditions;

            // The gadget list is copied when present and stays null otherwise, so callers must
            // check for null.
            if (data.gadget != null)
            {
                gadget = new List<string> (data.gadget);
            }
        }

        /// <summary>
        /// The record is kept whole rather than copied field by field, so the pass-through
        /// properties depend on it staying non-null.
        /// </summary>
        private MypageIdleMotionMasterResponseData data
        {
            get;
            set;
        }

        public string mypageIdleMotionId { get { return data.mypage_idle_motion_id; } }
        public string resourceId
        {
            get
            {
                //mypageIdleMotionIdがモーションのディレクトリ名のため、サーバーをへることなくモーションリソースを特定できる
                if (mypageIdleMotionId.FastStartsWith(DalnomexResourceDefine.Motion.MYPAGE_MOTION))
                {
                    // An id that already begins with the motion prefix is returned unchanged; any
                    // other id is passed through GetMypageMotion instead.
                    return mypageIdleMotionId;
                }
                else
                {
                    return DalnomexResourceDefine.Motion.GetMypageMotion(mypageIdleMotionId);
                }
            }
        }
        public string characterId { get { return data.character_id; } }
        public GameEnum.MypagePlaceType placeType { get { return data.place_type; } }
        public bool vr { get { return data.vr; } }
        public ConditionDto conditions { get; private set; }

        public List<string> gadget { get; private set; }

        /// <summary>
        /// Equal when id, place type and VR flag match.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var compareWithThis = obj as MypageIdleMotionInfo;
            if (compareWithThis == null)
            {
                return false;
            }
            else
            {
                return this.mypageIdleMotionId == compareWithThis.mypageIdleMotionId && this.placeType == compareWithThis.placeType && this.vr == compareWithThis.vr;
            }
        }

        /// <summary>
        /// The hash uses the id, which Equals also compares, so equal objects hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            // Entries with the same id but a different place type or VR flag are unequal yet share
            // this hash; a null id throws here.
            return mypageIdleMotionId.GetHashCode();
        }
    }
}
