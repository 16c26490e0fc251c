/*
 * Describes one choice story in a list: its id, term, type, description, notice id, played flag,
 * last chosen choice id and the available choices. Each choice pairs a choice id with a character
 * id. The type field uses GameEnum.ForceStoryType, the same enum as the forced story entries.
 */
using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    #region 選択肢ストーリークラス
    /// <summary>
    /// There is no deserialization callback here, so choices can be null or an empty array, and
    /// readers need to handle both.
    /// </summary>
    [Serializable]
    public class StoryChoiceStoriesListResponseData
    {
        /**
         * 選択肢ストーリーID
         */
        [MessagePackMember(0)]
        public string choice_story_id;
        /**
         * 期間
         */
        [MessagePackMember(1)]
        public StoryChoiceStoriesListTermResponseData term;
        /**
         * タイプ
         */
        [MessagePackMember(2)]
        public GameEnum.ForceStoryType type;
        /**
         * 選択肢ストーリー概要
         */
        [MessagePackMember(3)]
        public string description;
        /**
         * お知らせID
         */
        [MessagePackMember(4)]
        public string notice_id;
        /**
         * プレイ済みフラグ
         */
        [MessagePackMember(5)]
        public bool is_played;
        /**
         * 最後に選択した選択肢ID
         */
        [MessagePackMember(6)]
        public string choice_id;
        /**
         * ストーリー
         */
        [MessagePackMember(7)]
        public StoryChoiceStoriesListChoicesResponseData[] choices;
    }
    #endregion
}
