using System;
using MsgPack.Serialization;


namespace Dalnomex.Api
{
    /// <summary>
    /// Response for the exchange item list. It mirrors the event-list entry shape field for field,
    /// so a layout change on one side has to be repeated on the other.
    /// </summary>
    [Serializable]
    public class ExchangeGetItemListResponseDto {

        /// <summary>
        /// [ 02 - 交換アイテム ]交換アイテムリスト
        /// </summary>
        [MessagePackMember(0)]
        public ExchangeGetItemListListResponseData[] list;


    }

    /// <summary>
    /// Same member order as the event-list entry: stock, then monthly_stock, then daily_stock, then
    /// materials at index 4.
    /// </summary>
    [Serializable]
    public class ExchangeGetItemListListResponseData {

        /// <summary>
        /// [ 02 - 交換アイテム ]アイテムID
        /// </summary>
        [MessagePackMember(0)]
        public string exchange_item_id;
        /// <summary>
        /// 現在の在庫数
        /// </summary>
        [MessagePackMember(1)]
        public int stock;
        /// <summary>
        /// 1月あたりの最大在庫数
        /// </summary>
        [MessagePackMember(2)]
        public int monthly_stock;
        /// <summary>
        /// 現在の日に交換できる最大在庫数
        /// </summary>
        [MessagePackMember(3)]
        public int daily_stock;
        /// <summary>
        /// [ 03 - 交換アイテムの必要消費 ] 交換で必要なアイテムを表す
        /// </summary>
        [MessagePackMember(4)]
        public ExchangeGetItemListListMaterialsResponseData[] materials;


    }

    /// <summary>
    /// Material cost of an exchange. consumption_type and type are strings, not enums, so
    /// comparisons against them have to match the server's spelling exactly.
    /// </summary>
    [Serializable]
    public class ExchangeGetItemListListMaterialsResponseData {

        /// <summary>
        /// [ 03 - 交換アイテムの必要消費 ]交換に必要なアイテムID
        /// </summary>
        [MessagePackMember(0)]
        public string exchange_material_id;
        /// <summary>
        /// [ 03 - 交換アイテムの必要消費 ]必要なアイテムの数
        /// </summary>
        [MessagePackMember(1)]
        public int quantity;
        /// <summary>
        /// [ 03 - 交換アイテムの必要消費 ]在庫数
        /// </summary>
        [MessagePackMember(2)]
        public int stock;
        /// <summary>
        /// [ 03 - 交換アイテムの必要消費 ]必要アイテムの通貨種類
        /// ===POSSIBLE_VALUES===
        ///(* 交換に必要なアイテムの通貨の種類
        ///    * 1. free
        ///    * 2. paid
        ///    * 3. consume
        ///    *)
        /// </summary>
        [MessagePackMember(3)]
        public string consumption_type;
        /// <summary>
        /// [ 03 - 交換アイテムの必要消費 ]必要アイテムの種類
        /// ===POSSIBLE_VALUES===
        ///(* 交換に必要な素材の種類
        ///    * 1. card
        ///    * 2. drink
        ///    * 3. quartz
        ///    * 4. item
        ///    * 5. confection
        ///    * 6. active
        ///    * 7. craft
        ///    *)
        /// </summary>
        [MessagePackMember(4)]
        public string type;
        /// <summary>
        /// [ 03 - 交換アイテムの必要消費 ]アイテムID
        /// </summary>
        [MessagePackMember(5)]
        public string item_id;
        
    }
}
