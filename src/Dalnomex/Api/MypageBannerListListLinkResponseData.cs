using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// Home banner link. It adds shop category and mission IDs at indices 4 to 6 and has no
  /// exchange_id. category decides which ID field is meaningful, and the others may be null.
  /// </summary>
  [Serializable]
  public class MypageBannerListListLinkResponseData {
    /// <summary>
    ///カテゴリ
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
    ///大カテゴリのID
    /// </summary>
    [MessagePackMember(4)]
    public string large_category_id;

    /// <summary>
    ///小カテゴリのID
    /// </summary>
    [MessagePackMember(5)]
    public string small_category_id;

    /// <summary>
    ///ミッションID
    /// </summary>
    [MessagePackMember(6)]
    public string mission_id;
  }
}
