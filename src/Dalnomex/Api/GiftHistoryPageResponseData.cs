using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// Paging info for gift history. Members are ordered total, limit, offset here, unlike the gift
  /// list page types.
  /// </summary>
  [Serializable]
  public class GiftHistoryPageResponseData {
    /// <summary>
    ///全体のプレゼント件数
    /// </summary>
    [MessagePackMember(0)]
    public int total;

    /// <summary>
    ///1ページあたりのプレゼント件数
    /// </summary>
    [MessagePackMember(1)]
    public int limit;

    /// <summary>
    ///直前のプレゼントの数に対するオフセット
    /// </summary>
    [MessagePackMember(2)]
    public int offset;
  }
}
