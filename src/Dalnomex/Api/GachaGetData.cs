using System;
using MsgPack.Serialization;


namespace Dalnomex.Api
{
    /// <summary>
    /// One lineup with its banners and its currently running gachas.
    /// </summary>
    [Serializable]
    public class GachaGetResponseDto {

        /// <summary>
        /// ガチャラインナップのID
        /// </summary>
        [MessagePackMember(0)]
        public string gacha_series_id;
        /// <summary>
        /// [ 02 - バナー情報 ]ガチャ画面に表示されるバナーの情報
        /// </summary>
        [MessagePackMember(1)]
        public GachaGetBannersResponseData[] banners;
        /// <summary>
        /// [ 02 - ガチャラインナップリスト ]配信中ガチャの情報
        /// </summary>
        [MessagePackMember(2)]
        public GachaGetGachasResponseData[] gachas;


    }

    /// <summary>
    /// err_code decides whether this gacha can be drawn; draw_count is pulls per draw.
    /// </summary>
    [Serializable]
    public class GachaGetGachasResponseData {

        /// <summary>
        /// [ 02 - ガチャラインナップリスト ]ガチャのID
        /// </summary>
        [MessagePackMember(0)]
        public string gacha_id;
        /// <summary>
        /// [ 02 - ガチャラインナップリスト ]ガチャが回せるかどうか判定するためのエラーコード
        /// </summary>
        [MessagePackMember(1)]
        public GameEnum.GachaErrCode err_code;
        /// <summary>
        /// [ 02 - ガチャラインナップリスト ]一度に回せるガチャの回数
        /// </summary>
        [MessagePackMember(2)]
        public int draw_count;
        /// <summary>
        /// [ 02 - ガチャラインナップリスト ]ガチャの消費アイテム
        /// </summary>
        [MessagePackMember(3)]
        public ConsumptionDto consumptions;
        /// <summary>
        /// [ 02 - ガチャラインナップリスト ]ガチャの残り回数
        /// </summary>
        [MessagePackMember(4)]
        public int draw_remain_count;


    }

    /// <summary>
    /// Banner with its image path and its link target.
    /// </summary>
    [Serializable]
    public class GachaGetBannersResponseData {

        /// <summary>
        /// [ 02 - バナー情報 ]バナーのID
        /// </summary>
        [MessagePackMember(0)]
        public string banner_id;
        /// <summary>
        /// [ 02 - バナー情報 ]バナーの画像パス
        /// </summary>
        [MessagePackMember(1)]
        public string image_path;
        /// <summary>
        /// Where the banner leads, decoded from index 2.
        /// </summary>
        [MessagePackMember(2)]
        public GachaGetBannersLinkResponseData link;


    }

    /// <summary>
    /// category selects which single ID field is meaningful, e.g. category 3 uses gacha_series_id.
    /// </summary>
    [Serializable]
    public class GachaGetBannersLinkResponseData {

        /// <summary>
        /// [ 02 - バナー情報 ]の [ 03 - リンク情報 ] バナーの誘導先のカテゴリ
        /// == POSSIBLE_VALUES ==
        /// (*
        ///    * 1 : fromNotice    notice_id
        ///    * 2 : fromEvent     event_id
        ///    * 3 : fromGacha     gacha_series_id
        ///    * 4 : fromExchange  exchange_id)
        /// </summary>
        [MessagePackMember(0)]
        public GameEnum.BannerCategory category;
        /// <summary>
        /// [ 02 - バナー情報 ]の [ 03 - リンク情報 ] バナーが指定した お知らせID
        /// </summary>
        [MessagePackMember(1)]
        public string notice_id;
        /// <summary>
        /// [ 02 - バナー情報 ]の [ 03 - リンク情報 ] バナーが指定した イベントID
        /// </summary>
        [MessagePackMember(2)]
        public string event_id;
        /// <summary>
        /// [ 02 - バナー情報 ]の [ 03 - リンク情報 ] バナーが指定した ガチャラインナップID
        /// </summary>
        [MessagePackMember(3)]
        public string gacha_series_id;
        /// <summary>
        /// [ 02 - バナー情報 ]の [ 03 - リンク情報 ] バナーが指定した 交換ID
        /// </summary>
        [MessagePackMember(4)]
        public string exchange_id;
        


    }
}
