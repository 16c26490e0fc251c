/*
 * Lays out one exchange-list entry for MsgPack: an item id with an overall, monthly and daily
 * stock figure, plus an array of materials, each with an id, a quantity and a stock of its own.
 * The numeric member IDs set each field's slot when an object is packed as an array. Changing an
 * ID therefore moves data into a different field.
 */
using System;
using MsgPack;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    /// <summary>
    /// Top-level entry. On a new instance materials is null, and once set, the array can hold any
    /// number of materials, including none.
    /// </summary>
    [Serializable]
    public class EventGetExchangeListResponseData
    {
        /// <summary>
        /// 交換アイテムID
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public string exchange_item_id;

        /// <summary>
        /// 在庫
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public int stock;

        /// <summary>
        /// 月の在庫数
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public int monthly_stock;

        /// <summary>
        /// 日の在庫数
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 3)]
        public int daily_stock;

        /// <summary>
        /// [入力アイテム]
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 4)]
        public EventGetExchangeListMaterialsResponseData[] materials;
    }

    /// <summary>
    /// One material line of an entry. It is reached only through the parent's materials array.
    /// </summary>
    [Serializable]
    public class EventGetExchangeListMaterialsResponseData
    {
        /// <summary>
        /// 交換素材ID
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public string exchange_material_id;

        /// <summary>
        /// 数量
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public int quantity;

        /// <summary>
        /// This is the material's own stock, separate from its quantity and from the parent item's
        /// stock, and nothing here relates the three values.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public int stock;
    }
}
