using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// One gift history row. Field order differs from the gift list row: sender_id is index 1 here
  /// but index 2 there, so do not copy indices across types.
  /// </summary>
  [Serializable]
  public class GiftHistoryListResponseData {
    /// <summary>
    ///プレゼントID
    /// </summary>
    [MessagePackMember(0)]
    public string gift_id;

    /// <summary>
    ///送り主のID
    /// </summary>
    [MessagePackMember(1)]
    public string sender_id;

    /// <summary>
    ///プレゼントの名前
    /// </summary>
    [MessagePackMember(2)]
    public string name;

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
    ///報酬リスト
    /// </summary>
    [MessagePackMember(5)]
    public RewardDto rewards;

    /// <summary>
    ///時間
    /// </summary>
    [MessagePackMember(6)]
    public GiftHistoryListTimeResponseData time;
  }
}
