using System;
using MsgPack.Serialization;


namespace Dalnomex.Api
{
    /// <summary>
    /// Normal and arena lineups come back as separate arrays.
    /// </summary>
    [Serializable]
    public class GachaListResponseDto {

        /// <summary>
        /// [ 02 - ガチャ画面の情報 ]通常画面に表示するためガチャの情報
        /// </summary>
        [MessagePackMember(0)]
        public GachaListNormalResponseData[] normal;
        /// <summary>
        /// [ 02 - アリーナの情報 ]
        /// </summary>
        [MessagePackMember(1)]
        public GachaListArenaResponseData[] arena;


    }

    /// <summary>
    /// Arena lineup with its banners and gachas.
    /// </summary>
    [Serializable]
    public class GachaListArenaResponseData {

        /// <summary>
        /// [ 02 - アリーナの情報 ]ガチャラインナップのID
        /// </summary>
        [MessagePackMember(0)]
        public string gacha_series_id;
        /// <summary>
        /// [ 02 - アリーナの情報 ]ガチャ画面に表示されるバナーの情報
        /// </summary>
        [MessagePackMember(1)]
        public GachaListArenaBannersResponseData[] banners;
        /// <summary>
        /// [ 02 - アリーナの情報 ]配信中ガチャの情報
        /// </summary>
        [MessagePackMember(2)]
        public GachaListArenaGachasResponseData[] gachas;


    }

    /// <summary>
    /// Arena gacha entry. Its additional_box_gacha_history at index 5 is the only difference from
    /// the normal gacha shape.
    /// </summary>
    [Serializable]
    public class GachaListArenaGachasResponseData {

        /// <summary>
        /// [ 02 - アリーナの情報 ]の [ 03 - 配信中ガチャの情報 ] ガチャのID
        /// </summary>
        [MessagePackMember(0)]
        public string gacha_id;
        /// <summary>
        /// [ 02 - アリーナの情報 ]の [ 03 - 配信中ガチャの情報 ] ガチャが回せるかどうか判定するためのエラーコード
        /// </summary>
        [MessagePackMember(1)]
        public GameEnum.GachaErrCode err_code;
        /// <summary>
        /// [ 02 - アリーナの情報 ]の [ 03 - 配信中ガチャの情報 ] 一度に回せるガチャの回数
        /// </summary>
        [MessagePackMember(2)]
        public int draw_count;
        /// <summary>
        /// [ 02 - アリーナの情報 ]の [ 03 - 配信中ガチャの情報 ] ガチャの消費アイテム
        /// </summary>
        [MessagePackMember(3)]
        public ConsumptionDto consumptions;
        /// <summary>
        /// [ 02 - アリーナの情報 ]の [ 03 - 配信中ガチャの情報 ] ガチャの残り回数
        /// </summary>
        [MessagePackMember(4)]
        public int draw_remain_count;
        /// <summary>
        /// [ 02 - アリーナの情報 ]の [ 03 - 配信中ガチャの情報 ]の [ 04 - ボックスガチャの獲得履歴 ]
        /// </summary>
        [MessagePackMember(5)]
        public GachaListArenaGachasAdditionalBoxGachaHistoryResponseData[] additional_box_gacha_history;


    }

    /// <summary>
    /// Box gacha history records, per prize ID, how many were obtained.
    /// </summary>
    [Serializable]
    public class GachaListArenaGachasAdditionalBoxGachaHistoryResponseData {

        /// <summary>
        /// [ 02 - アリーナの情報 ]の [ 03 - 配信中ガチャの情報 ]の [ 04 - ボックスガチャの獲得履歴 ] 賞品ID
        /// </summary>
        [MessagePackMember(0)]
        public string prize_id;
        /// <summary>
        /// [ 02 - アリーナの情報 ]の [ 03 - 配信中ガチャの情報 ]の [ 04 - ボックスガチャの獲得履歴 ] 獲得数
        /// </summary>
        [MessagePackMember(1)]
        public int count;
        
    }

}
