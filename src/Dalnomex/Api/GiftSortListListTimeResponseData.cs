using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// Receive window and creation time for a sorted-inbox gift. These are raw ulong timestamps.
  /// </summary>
  [Serializable]
  public class GiftSortListListTimeResponseData {
    /// <summary>
    ///プレゼント受取開始日時
    /// </summary>
    [MessagePackMember(0)]
    public ulong start;

    /// <summary>
    ///プレゼント受取終了日時
    /// </summary>
    [MessagePackMember(1)]
    public ulong end;

    /// <summary>
    ///プレゼント受取日時
    /// </summary>
    [MessagePackMember(2)]
    public ulong create;
  }
}
