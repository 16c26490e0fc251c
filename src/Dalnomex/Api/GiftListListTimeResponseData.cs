using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// Receive window and creation time for an inbox gift. All three are raw ulong timestamps, and
  /// end has no shown sentinel for an open-ended window.
  /// </summary>
  [Serializable]
  public class GiftListListTimeResponseData {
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
