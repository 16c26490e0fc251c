/*
 * Holds the per-character state a my page model works with: idle, reaction and VR motions,
 * gadgets, login and automatic motions, load and focus flags, idle voice timing and a collider.
 * The constructor only stores the character, and every other field is public and left for callers
 * to set. The two name properties turn stored motion ids into motion names through
 * DalnomexResourceDefine.Motion.GetMypageMotion.
 */
using System.Collections.Generic;
using UnityEngine;
using Network;

namespace Home.Mypage
{
    public class CharacterModelParam
    {
        public CharacterParam chara;
        public GameEnum.MypagePlaceType placeType;
        public string idleMotionId;
        public string vrIdleMotionId;
        public HashSet<string> reactionMotionIds;
        public string beforeReactionMotion;
        public HashSet<string> vrReactionMotionIds;
        public List<string> gadgets;
        public MypageLoginMotionInfo loginMotion;
        public List<MypageLoginMotionInfo> autoMotions;
        public int currentMotionIndex;
        public bool reactionMotionLoadFinished;
        public bool vrMotionLoadFinished;
        public bool modelLoading;
        /// <summary>
        /// Starts at -1 rather than the default 0, a value no list index can take, until one is
        /// assigned.
        /// </summary>
        public int modelIndex = -1;
        public bool isLoadingModel;
        public bool isFocused;
        public float focusTime;
        public MypageModelManager.MotionType motionType;
        public bool isVoiceFocused;
        public float idleVoiceTime;
        public List<string> idleVoiceIds;
        public string beforeIdleVoice;
        public BoxCollider characterCollider;

        public string idleMotionName
        {
            // Always converts the id, even when it is null or empty.
            get { return DalnomexResourceDefine.Motion.GetMypageMotion(idleMotionId); }
        }
        /// <summary>
        /// Null or empty ids, and ids that already contain MYPAGE_MOTION, are returned unchanged so
        /// they are not converted twice; only other ids go through GetMypageMotion.
        /// </summary>
        public string vrIdleMotionName
        {
            get
            {
                if (string.IsNullOrEmpty(vrIdleMotionId))
                {
                    return vrIdleMotionId;
                }
                else if (vrIdleMotionId.Contains(DalnomexResourceDefine.Motion.MYPAGE_MOTION))
                {
                    return vrIdleMotionId;
                }
                else
                {
                    return DalnomexResourceDefine.Motion.GetMypageMotion(vrIdleMotionId);
                }
            }
        }
        public string defaultIdleMotionName;

        public CharacterModelParam(CharacterParam character)
        {
            chara = character;
        }
    }
}
