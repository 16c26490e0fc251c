using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// Link target for an arena banner. Category decides which of the ID fields applies. The others
  /// may arrive null, so read only the one the category names.
  /// </summary>
  [Serializable]
  public class GachaListArenaBannersLinkResponseData {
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
