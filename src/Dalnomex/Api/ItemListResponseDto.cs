/*
 * Wraps the array of item entries returned by the item list.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  [Serializable]
  public class ItemListResponseDto {
    /// <summary>
    ///アイテムのリスト
    /// </summary>
    [MessagePackMember(0)]
    public ItemListListResponseData[] list;
  }
}
