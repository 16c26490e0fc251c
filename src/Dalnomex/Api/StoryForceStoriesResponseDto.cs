using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class StoryForceStoriesResponseDto
    {
        /**
         * ストーリー一覧
         */
        [MessagePackMember(0)]
        public StoryForceStoriesListResponseData[] list;
    }
}
