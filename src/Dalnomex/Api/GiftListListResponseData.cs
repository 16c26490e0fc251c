using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// One inbox gift. err_code is a string here, unlike GachaErrCode elsewhere. is_receivable is
  /// sent as its own flag, so do not derive it from time alone. rewards is a single RewardDto, not
  /// an array.
  /// </summary>
  [Serializable]
  public class GiftListListResponseData {
    /// <summary>
    ///プレゼントID
    /// </summary>
    [MessagePackMember(0)]
    public string gift_id;

    /// <summary>
    ///プレゼントの名前
    /// </summary>
    [MessagePackMember(1)]
    public string name;

    /// <summary>
    ///送り主のID
    /// </summary>
    [MessagePackMember(2)]
    public string sender_id;

    /// <summary>
    ///プレゼントの説明
    /// </summary>
    [MessagePackMember(3)]
    public string description;

    /// <summary>
    ///プレゼントの種類
    /// </summary>
    [MessagePackMember(4)]
    public GameEnum.GiftType gift_type;

    /// <summary>
    ///エラーコード
    /// </summary>
    [MessagePackMember(5)]
    public string err_code;

    /// <summary>
    ///受け取り可能かどうか
    /// </summary>
    [MessagePackMember(6)]
    public bool is_receivable;

    /// <summary>
    ///報酬リスト
    /// </summary>
    [MessagePackMember(7)]
    public RewardDto rewards;

    /// <summary>
    ///時間
    /// </summary>
    [MessagePackMember(8)]
    public GiftListListTimeResponseData time;
  }
}
