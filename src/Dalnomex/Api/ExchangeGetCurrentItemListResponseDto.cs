/*
 * Models the current exchange items response as an array of events, each pairing an exchange_id
 * with its own array of items.
 */
using System;
using MsgPack;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    [Serializable]
    public class ExchangeGetCurrentItemListResponseDto
    {
        /// <summary>
        /// イベントリスト
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public ExchangeGetCurrentItemListEventListResponseData[] event_list;
    }

    /// <summary>
    /// Items are nested per exchange_id, so finding one item across all events takes a loop over
    /// event_list and then over each list, and either array may be null.
    /// </summary>
    [Serializable]
    public class ExchangeGetCurrentItemListEventListResponseData
    {
        /// <summary>
        /// 交換ID
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public string exchange_id;

        /// <summary>
        /// 交換リスト
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public ExchangeGetCurrentItemListEventListListResponseData[] list;
    }
}
