using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// Link for an invitation banner. It has no exchange_id at index 4, unlike the gacha banner
  /// links, so the types are not interchangeable.
  /// </summary>
  [Serializable]
  public class InvitationGetBannersLinkResponseData {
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
  }
}
