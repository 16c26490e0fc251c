/*
 * Models My Page login motion master records and the key used to group them. MypageLoginMotionInfo
 * compares by character id, motion id, voice id and situation type, and ignores conditions. This
 * lets MypageLoginMotionList skip duplicate records while it builds its list.
 * MypageLoginMotionRelation pairs a character id with a situation type and gives that pair value
 * equality and a matching hash, so it can serve as a key. GetActiveMotionList returns the records
 * whose conditions currently pass.
 */
using System;
using System.Collections.Generic;
using Dalnomex.Api;

namespace Network
{
    public class MypageLoginMotionInfo : System.Collections.IEqualityComparer 
    {
        public MypageLoginMotionInfo(MypageLoginMotionMasterResponseData data)
        {
            this.data = data;
            // Conditions are captured once here. The other fields are read from the stored record
            // on each access.
            this.conditions = data.conditions;
        }

        private MypageLoginMotionMasterResponseData data { get; set; }

        public string characterId { get { return data.character_id; } }
        public string mypageLoginMotionId { get { return data.mypage_login_motion_id; } }
        public string resourceId
        {
            get
            {
                // The resource id is derived from the motion id by DalnomexResourceDefine on every
                // access. It is not stored in the record.
                return DalnomexResourceDefine.Motion.GetMypageMotion(data.mypage_login_motion_id);
            }
        }
        public string voiceId { get { return data.voice_id; } }
        public GameEnum.MypageSituationType situationType { get { return data.situation_type; } }
        public ConditionDto conditions { get; private set; }

        /// <summary>
        /// The direct cast throws for an object of another type, and a null argument fails when its
        /// fields are read.
        /// </summary>
        public override bool Equals(object obj)
        {
            MypageLoginMotionInfo info = (MypageLoginMotionInfo)obj;

            // Conditions are not compared, so two records that differ only in conditions count as
            // equal.
            if(info.characterId == characterId && info.mypageLoginMotionId == mypageLoginMotionId && info.voiceId == voiceId && info.situationType == situationType)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // XOR-combines the same four fields that Equals compares, with null strings
            // contributing 0, so equal records get equal hashes.
            int hashCode = characterId != null ? characterId.GetHashCode() : 0;
            hashCode ^= mypageLoginMotionId != null ? mypageLoginMotionId.GetHashCode() : 0;
            hashCode ^= voiceId != null ? voiceId.GetHashCode() : 0;
            hashCode ^= situationType.GetHashCode();

            return hashCode;
        }

        /// <summary>
        /// new hides the static object.Equals(object, object). This method implements
        /// IEqualityComparer.Equals with the same four-field comparison as the override above.
        /// </summary>
        public new bool Equals(object obj , object obj2)
        {
            MypageLoginMotionInfo info = (MypageLoginMotionInfo)obj;
            MypageLoginMotionInfo info2 = (MypageLoginMotionInfo)obj2;

            if (info.characterId == info2.characterId && info.mypageLoginMotionId == info2.mypageLoginMotionId && info.voiceId == info2.voiceId && info.situationType == info2.situationType)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Defers to the argument's own GetHashCode override.
        /// </summary>
        public int GetHashCode(object obj)
        {
            return obj.GetHashCode();
        }
    }


    public class MypageLoginMotionRelation : System.Collections.IEqualityComparer
    {
        /// <summary>
        /// Public fields. Changing one after the object is used as a key changes its hash.
        /// </summary>
        public string characterId;
        public GameEnum.MypageSituationType situationType;

        public MypageLoginMotionRelation(string characterId , GameEnum.MypageSituationType situationType)
        {
            this.characterId    = characterId;
            this.situationType  = situationType;
        }


        /// <summary>
        /// Two keys match when both the character id and the situation type are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            MypageLoginMotionRelation rel = (MypageLoginMotionRelation)obj;

            if (rel.characterId == characterId && rel.situationType == situationType)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // Combines the same two fields that Equals uses. A null character id contributes 0.
            int hashCode = characterId != null ? characterId.GetHashCode() : 0;
            hashCode ^= situationType.GetHashCode();

            return hashCode;
        }

        /// <summary>
        /// Hides the static object.Equals(object, object) to implement the IEqualityComparer
        /// member.
        /// </summary>
        public new bool Equals(object obj, object obj2)
        {
            MypageLoginMotionRelation rel = (MypageLoginMotionRelation)obj;
            MypageLoginMotionRelation rel2 = (MypageLoginMotionRelation)obj2;

            if (rel.characterId == rel2.characterId && rel.situationType == rel2.situationType)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public int GetHashCode(object obj)
        {
            return obj.GetHashCode();
        }
    }

    public class MypageLoginMotionList
    {
        /// <summary>
        /// A list always starts with the record it is created for.
        /// </summary>
        public MypageLoginMotionList(MypageLoginMotionInfo info)
        {
            list = new List<MypageLoginMotionInfo>();
            AddElement(info);
        }

        public List<MypageLoginMotionInfo> list { get; private set; }

        public void AddElement(MypageLoginMotionInfo info)
        {
            // List.Contains uses the Equals override, so a record equal on the four fields is
            // skipped. Each add scans the whole list.
            if (list.Contains(info)) { return; }
            list.Add(info);
        }

        public List<MypageLoginMotionInfo> GetActiveMotionList(string characterId)
        {
            List<MypageLoginMotionInfo> activeList = new List<MypageLoginMotionInfo>();

            if (list != null)
            {
                foreach (var info in list)
                {
                    // A record must pass its conditions alone. When a character id is given, it
                    // must also pass the check made with that id. A null id skips the second
                    // check.
                    if (DalnomexConditionUtility.CheckCondition(info.conditions))
                    {
                        if (characterId == null || DalnomexConditionUtility.CheckCondition(info.conditions, characterId))
                        {
                            activeList.Add(info);
                        }
                    }
                }
            }

            // Builds a new list on each call. The list is empty when no record passes.
            return activeList;
        }
    }
}
