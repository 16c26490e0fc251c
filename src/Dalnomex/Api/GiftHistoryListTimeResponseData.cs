/*
 * Wraps one gift's receipt time as a raw unsigned 64-bit value.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  [Serializable]
  public class GiftHistoryListTimeResponseData {
    /// <summary>
    ///プレゼント受取日時
    /// </summary>
    [MessagePackMember(0)]
    public ulong create;
  }
}
