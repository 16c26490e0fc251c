using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// Stamina state after an item use. current is the displayed value, and max is the base cap, so
  /// current may exceed it. Times are raw ulong values.
  /// </summary>
  [Serializable]
  public class ItemUseStaminaResponseData {
    /// <summary>
    ///現在表示上のスタミナ
    /// </summary>
    [MessagePackMember(0)]
    public int current;

    /// <summary>
    ///基本上限スタミナ
    /// </summary>
    [MessagePackMember(1)]
    public int max;

    /// <summary>
    ///最低スタミナ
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
