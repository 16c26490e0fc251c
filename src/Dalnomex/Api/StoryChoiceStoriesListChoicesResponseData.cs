using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class StoryChoiceStoriesListChoicesResponseData
    {
        /**
         * アイテム選択肢ID
         */
        [MessagePackMember(0)]
        public string choice_id;
        /**
         * キャラクターID
         */
        [MessagePackMember(1)]
        public string character_id;
    }
}
