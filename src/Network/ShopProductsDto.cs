using System.Collections.Generic;

using JsonFx.Json;

using UnityEngine;



namespace Network

{

    /// <summary>

    /// ショップ情報取得 DTO

    /// </summary>

    public class ShopProductsDto

    {

        /// <summary>

        /// 引数なしコンストラクタ

        /// </summary>

        public ShopProductsDto()

        {

        }



        /// <summary>

        /// 商品一覧

        /// </summary>

        public List<ShopProductDto> products { get; set; }





        /// <summary>

        /// [DEBUG用]商品一覧のデータを読み込む

        /// </summary>

        public static ShopProductsDto DebugDataLoad()

        {

            // Debug only; a missing resource makes json_text null and the next line throws.
            TextAsset json_text = Resources.Load("Debug/_DebugShopProduct") as TextAsset;

            // Property names must match the JSON keys for JsonFx to fill them.
            return JsonReader.Deserialize<ShopProductsDto>(json_text.text);

        }

    }





    /// <summary>

    /// ショップ情報取得　商品情報 DTO

    /// </summary>

    public class ShopProductDto

    {

        /// <summary>

        /// Initializes a new instance of the <see cref="Network.ShopProductDto"/> class.

        /// </summary>

        public ShopProductDto()

        {

        }



        /// <summary>

        /// 商品分類ID

        /// </summary>

        public int type { get; set; }



        /// <summary>

        /// 商品終了日時

        /// </summary>

        public string end_time { get; set; }



        /// <summary>

        /// 商品購入上限回数

        /// </summary>

        public string buy_limit { get; set; }



        /// <summary>

        /// 商品の種類数

        /// </summary>

        public int number { get; set; }



        /// <summary>

        /// プロダクトID

        /// </summary>

        public string product_id { get; set; }



        /// <summary>

        /// 商品原価

        /// </summary>

        public int product_price { get; set; }



        /// <summary>

        /// 有償クォーツ付与数

        /// </summary>

        public int paid_amount { get; set; }



        /// <summary>

        /// 無償クォーツ付与数

        /// </summary>

        public int earned_amount { get; set; }

        /// <summary>

        /// タイトル

        /// </summary>

        public string title { get; set; }



        /// <summary>

        /// 原価（表示用文字列）

        /// </summary>

        public string price_string { get; set; }



        /// <summary>

        /// bodyと同じ

        /// </summary>

        public string description { get; set; }

    }

}
