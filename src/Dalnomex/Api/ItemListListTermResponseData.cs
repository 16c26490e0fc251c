/*
 * Holds an item's usable period as start and end times, each a raw unsigned 64-bit value.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  [Serializable]
  public class ItemListListTermResponseData {
    /// <summary>
    ///アイテムの開始日時
    /// </summary>
    [MessagePackMember(0)]
    public ulong start;

    /// <summary>
    ///アイテムの終了日時
    /// </summary>
    [MessagePackMember(1)]
    public ulong end;
  }
}
