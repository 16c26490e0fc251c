using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class StoryChoiceStoriesResponseDto
    {
        /**
         * 選択肢ストーリー一覧
         */
        [MessagePackMember(0)]
        public StoryChoiceStoriesListResponseData[] list;
    }
}
