using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// One purchasable price set. rewards is an array of RewardDto, unlike the single RewardDto used
  /// by gifts. pickup is an asset ID string.
  /// </summary>
  [Serializable]
  public class IAPInfoPackageResponseData {
    /// <summary>
    ///プライスセットID
    /// </summary>
    [MessagePackMember(0)]
    public string set_id;

    /// <summary>
    ///プライスセット名
    /// </summary>
    [MessagePackMember(1)]
    public string name;

    /// <summary>
    ///pickupアセットID
    /// </summary>
    [MessagePackMember(2)]
    public string pickup;

    /// <summary>
    ///アイテム名
    /// </summary>
    [MessagePackMember(3)]
    public string item_name;

    /// <summary>
    ///報酬リスト
    /// </summary>
    [MessagePackMember(4)]
    public RewardDto[] rewards;
  }
}
