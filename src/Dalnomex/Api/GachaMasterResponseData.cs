/*
 * Gacha master data. Each gacha record carries an id, name and text, an additional reward with
 * display options, an additional box gacha with a prize list, a label color, the id of the gacha
 * that holds the next additional reward, a step and a list of texts. Both the gacha record and the
 * box gacha turn an empty array into null after Unity deserialization, so texts and prize_list are
 * either null or non-empty.
 */
using System;
using UnityEngine;

using MsgPack.Serialization;

namespace Dalnomex.Api {
    [Serializable]
    public class GachaMasterResponseDto : ResponseMasterDtoBase {
        public GachaMasterResponseData[] data;
    }

    /// <summary>
    /// ガチャマスターレスポンスデータ
    /// </summary>
    [Serializable]
    public class GachaMasterResponseData : ISerializationCallbackReceiver {
        [MessagePackMember(0)]
        public string gacha_id;
        [MessagePackMember(1)]
        public string name;
        [MessagePackMember(2)]
        public string text;
        [MessagePackMember(3)]
        public RewardDto additional_reward;
        [MessagePackMember(4)]
        public GachaAdditionalRewardOptionResponseData additional_reward_option;
        [MessagePackMember(5)]
        public GachaAdditionalBoxGachaResponseData additional_box_gacha;
        [MessagePackMember(6)]
        public GameEnum.GachaLabelColor label_color;
        /// <summary>
        /// This refers to another gacha by id. Nothing here checks that the id exists or that the
        /// chain of references ends.
        /// </summary>
        [MessagePackMember(7)]
        public string next_additional_reward_gacha_id;
        [MessagePackMember(8)]
        public int step;
        [MessagePackMember(9)]
        public string[]    texts;

        public void OnBeforeSerialize() {
        }
        public void OnAfterDeserialize() {
            if (texts != null && texts.Length == 0) {
                texts = null;
            }
        }
    }

    /// <summary>
    /// ガチャ追加報酬ボックスガチャレスポンスデータ
    /// </summary>
    [Serializable]
    public class GachaAdditionalBoxGachaResponseData : ISerializationCallbackReceiver {
        [MessagePackMember(0)]
        public string resource_id;
        [MessagePackMember(1)]
        public string balloon_text;
        [MessagePackMember(2)]
        public GachaAdditionalBoxGachaPrizeListResponseData[] prize_list;
        
        public void OnBeforeSerialize() {
        }
        /// <summary>
        /// Unity calls this after filling the box gacha. Without this step, a box with no prizes
        /// would hold an empty array instead of null.
        /// </summary>
        public void OnAfterDeserialize() {
            if (prize_list != null && prize_list.Length == 0) {
                prize_list = null;
            }
        }
    }

    /// <summary>
    /// 追加リワードガチャ賞品情報レスポンスデータ
    /// </summary>
    [Serializable]
    public class GachaAdditionalBoxGachaPrizeListResponseData {
        [MessagePackMember(0)]
        public string prize_id;
        [MessagePackMember(1)]
        public string resource_id;
        [MessagePackMember(2)]
        public string text;
        [MessagePackMember(3)]
        public int sequence;
        /// <summary>
        /// hide_rewards and reward are separate reward blocks for each prize.
        /// </summary>
        [MessagePackMember(4)]
        public RewardDto hide_rewards;
        [MessagePackMember(5)]
        public RewardDto reward;
        /// <summary>
        /// quantity is a plain int with no range check.
        /// </summary>
        [MessagePackMember(6)]
        public int quantity;
    }

    /// <summary>
    /// ガチャ追加ガチャ追加報酬レスポンスデータ
    /// </summary>
    [Serializable]
    public class GachaAdditionalRewardOptionResponseData {
        [MessagePackMember(0)]
        public string resource_id;
        [MessagePackMember(1)]
        public string balloon_text;
        [MessagePackMember(2)]
        public RewardDto hide_rewards;
    }
}
