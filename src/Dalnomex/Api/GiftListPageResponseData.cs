using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// Paging and filter state for the gift inbox. is_empty is sent separately from total and list
  /// length. gift_types and expirations are int arrays, not enums, and may be null when no filter
  /// is applied.
  /// </summary>
  [Serializable]
  public class GiftListPageResponseData {
    /// <summary>
    ///1ページあたりのプレゼント件数
    /// </summary>
    [MessagePackMember(0)]
    public int limit;

    /// <summary>
    ///直前のプレゼントの数に対するオフセット
    /// </summary>
    [MessagePackMember(1)]
    public int offset;

    /// <summary>
    ///全体のプレゼント件数
    /// </summary>
    [MessagePackMember(2)]
    public int total;

    /// <summary>
    ///プレゼントが一件もない場合は true
    /// </summary>
    [MessagePackMember(3)]
    public bool is_empty;

    /// <summary>
    ///プレゼントの種類の配列
    /// </summary>
    [MessagePackMember(4)]
    public int[] gift_types;

    /// <summary>
    ///期限の配列
    /// </summary>
    [MessagePackMember(5)]
    public int[] expirations;

    /// <summary>
    ///並び順
    /// </summary>
    [MessagePackMember(6)]
    public GameEnum.Order order;
  }
}
