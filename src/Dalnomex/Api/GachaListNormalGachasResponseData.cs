using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// Per-gacha state within a series. Draw counts are plain ints and draw_remain_count has no shown
  /// sentinel. err_code uses the GachaErrCode enum, so a new server value must exist there to
  /// decode meaningfully.
  /// </summary>
  [Serializable]
  public class GachaListNormalGachasResponseData {
    /// <summary>
    ///ガチャID
    /// </summary>
    [MessagePackMember(0)]
    public string gacha_id;

    /// <summary>
    ///シリーズガチャのエラーコード
    /// </summary>
    [MessagePackMember(1)]
    public GameEnum.GachaErrCode err_code;

    /// <summary>
    ///引いた回数
    /// </summary>
    [MessagePackMember(2)]
    public int draw_count;

    /// <summary>
    ///消費リスト
    /// </summary>
    [MessagePackMember(3)]
    public ConsumptionDto consumptions;

    /// <summary>
    ///残り回数
    /// </summary>
    [MessagePackMember(4)]
    public int draw_remain_count;

    /// <summary>
    ///ボックスガチャの合計回数報酬の履歴データ
    /// </summary>
    [MessagePackMember(5)]
    public GachaListNormalGachasAdditionalBoxGachaHistoryResponseData[] additional_box_gacha_history;
  }
}
