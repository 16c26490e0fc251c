using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
    /// <summary>
    /// Campaign master: a term, what it changes, and the areas it leaves out.
    /// </summary>
    [Serializable]
    public class CampaignMasterResponseDto : ResponseMasterDtoBase {
        public CampaignMasterResponseData[] data;
    }

    [Serializable]
    public class CampaignMasterResponseData {
        [MessagePackMember(0)]
        public string campaign_id;
        /// <summary>
        /// 開始日時 (UNIXタイムスタンプ)
        /// </summary>
        [MessagePackMember(1)]
        public ulong start;
        /// <summary>
        /// 終了日時 (UNIXタイムスタンプ)
        /// </summary>
        [MessagePackMember(2)]
        public ulong end;
        [MessagePackMember(3)]
        public CampaignValuesResponseData[] values;
        /// <summary>
        /// キャンペーン適応除外エリアID
        /// </summary>
        [MessagePackMember(4)]
        public string[] ignore_area;
    }

    [Serializable]
    public class CampaignValuesResponseData {
        [MessagePackMember(0)]
        public GameEnum.CampaignType campaign_type;
        [MessagePackMember(1)]
        public int magnification;
        [MessagePackMember(2)]
        public CampaignValuesTargetRewardResponseData target_reward;
    }

    /// <summary>
    /// target_type null: no restriction; "item": only for the item of item_id.
    /// </summary>
    [Serializable]
    public class CampaignValuesTargetRewardResponseData {
        [MessagePackMember(0)]
        public string target_type;
        [MessagePackMember(1)]
        public string item_id;
    }
}
