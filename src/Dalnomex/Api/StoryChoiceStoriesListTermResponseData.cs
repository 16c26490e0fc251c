using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class StoryChoiceStoriesListTermResponseData
    {
        /**
         * 開始時間
         */
        [MessagePackMember(0)]
        public ulong start;
        /**
         * 終了時間
         */
        [MessagePackMember(1)]
        public ulong end;
    }
}
