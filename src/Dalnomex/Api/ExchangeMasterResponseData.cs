/*
 * Exchange master data: each exchange record has a detail block (type, term and hidden flag), a
 * background, a sort order and a list of exchange items. Each item has a stock, a reward and
 * consumptions. After Unity deserialization an empty exchange_items array becomes null, so callers
 * must null-check it.
 */
using UnityEngine;
using MsgPack.Serialization;
using System;

namespace Dalnomex.Api {
    [Serializable]
    public class ExchangeMasterResponseDto : ResponseMasterDtoBase {
        public ExchangeMasterResponseData[] data;
    }

    /// <summary>
    /// 交換所アイテムマスターレスポンスデータ
    /// </summary>
    [Serializable]
    public class ExchangeMasterResponseData : ISerializationCallbackReceiver {
        [MessagePackMember(0)]
        public string exchange_id;
        [MessagePackMember(1)]
        public ExchangeDetailResponseData detail;
        [MessagePackMember(2)]
        public string background;
        [MessagePackMember(3)]
        public int sequence;
        [MessagePackMember(4)]
        public ExchangeExchangeItemsResponseData[] exchange_items;

        public void OnBeforeSerialize() {
        }
        /// <summary>
        /// Unity invokes this after deserializing. Only exchange_items is normalized here; the
        /// nested detail and item classes have no callback.
        /// </summary>
        public void OnAfterDeserialize() {
            if (exchange_items != null && exchange_items.Length == 0) {
                exchange_items = null;
            }
        }
    }

    /// <summary>
    /// 交換所交換レスポンスデータ
    /// </summary>
    [Serializable]
    public class ExchangeExchangeItemsResponseData {
        [MessagePackMember(0)]
        public string exchange_item_id;
        /// <summary>
        /// stock is a plain int with no range check, so zero and negative values pass through
        /// unchanged.
        /// </summary>
        [MessagePackMember(1)]
        public int stock;
        [MessagePackMember(2)]
        public RewardDto reward;
        [MessagePackMember(3)]
        public ConsumptionDto consumptions;
    }

    /// <summary>
    /// 交換所詳細レスポンスデータ
    /// </summary>
    [Serializable]
    public class ExchangeDetailResponseData {
        [MessagePackMember(0)]
        public GameEnum.ExchangeType exchange_type;

        [MessagePackMember(1)]
        public ExchangeDetailTermResponseData term;

        /// <summary>
        /// is_hidden defaults to false when the payload omits it.
        /// </summary>
        [MessagePackMember(2)]
        public bool is_hidden;
    }

    /// <summary>
    /// 交換所交換レスポンス期間データ
    /// </summary>
    [Serializable]
    public class ExchangeDetailTermResponseData {
        /// <summary>
        /// start and end are unsigned 64-bit values, and nothing here enforces start &lt;= end.
        /// </summary>
        [MessagePackMember(0)]
        public ulong start;
        [MessagePackMember(1)]
        public ulong end;
    }
}
