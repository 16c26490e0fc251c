using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// BP state after an item use. current is the displayed value, and max is the base cap, so
  /// current may exceed it. Times are raw ulong values.
  /// </summary>
  [Serializable]
  public class ItemUseBpResponseData {
    /// <summary>
    ///現在表示上のBP
    /// </summary>
    [MessagePackMember(0)]
    public int current;

    /// <summary>
    ///基本上限BP
    /// </summary>
    [MessagePackMember(1)]
    public int max;

    /// <summary>
    ///最低BP
    /// </summary>
    [MessagePackMember(2)]
    public int min;

    /// <summary>
    ///直近の減少日時
    /// </summary>
    [MessagePackMember(3)]
    public ulong last_decreased;

    /// <summary>
    ///直近の回復日時
    /// </summary>
    [MessagePackMember(4)]
    public ulong last_recovered;
  }
}
