/*
 * Holds when an item record was created and last updated, each as a raw unsigned 64-bit value.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  [Serializable]
  public class ItemListListTimeResponseData {
    /// <summary>
    ///アイテムの登録日時
    /// </summary>
    [MessagePackMember(0)]
    public ulong create;

    /// <summary>
    ///アイテムの更新日時
    /// </summary>
    [MessagePackMember(1)]
    public ulong update;
  }
}
