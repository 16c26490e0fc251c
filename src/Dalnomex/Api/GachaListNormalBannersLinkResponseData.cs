using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// Link target for a normal gacha banner. Category decides which ID field is relevant. The
  /// remaining IDs may be null.
  /// </summary>
  [Serializable]
  public class GachaListNormalBannersLinkResponseData {
    /// <summary>
    ///バナーのカテゴリ
    /// </summary>
    [MessagePackMember(0)]
    public GameEnum.BannerCategory category;

    /// <summary>
    ///お知らせID
    /// </summary>
    [MessagePackMember(1)]
    public string notice_id;

    /// <summary>
    ///イベントID
    /// </summary>
    [MessagePackMember(2)]
    public string event_id;

    /// <summary>
    ///ガチャシリーズID
    /// </summary>
    [MessagePackMember(3)]
    public string gacha_series_id;

    /// <summary>
    ///交換所ID
    /// </summary>
    [MessagePackMember(4)]
    public string exchange_id;
  }
}
