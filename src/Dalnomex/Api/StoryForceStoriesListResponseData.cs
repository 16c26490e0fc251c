/*
 * Describes one forced story entry: its id, term, sequence, type and played flag, read by MsgPack
 * member ids 0 to 4.
 */
using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    #region ListStoriesクラス
    /// <summary>
    /// Nothing here sorts entries, so code that shows them in order has to sort by sequence itself.
    /// </summary>
    [Serializable]
    public class StoryForceStoriesListResponseData
    {
        /**
         * イベントストーリーID
         */
        [MessagePackMember(0)]
        public string force_story_id;
        /**
         * 期間
         */
        [MessagePackMember(1)]
        public StoryForceStoriesListTermResponseData term;
        /**
         * 表示順
         */
        [MessagePackMember(2)]
        public int sequence;
        /**
         * タイプ
         */
        [MessagePackMember(3)]
        public GameEnum.ForceStoryType type;
        /**
         * プレイ済みフラグ
         */
        [MessagePackMember(4)]
        public bool is_played;
    }
    #endregion
}
