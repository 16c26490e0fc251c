using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// Paging, filter and sort state for the sorted inbox. gift_type is a single enum here, not an
  /// array as in the plain list. card_rarities and ability_rarities are int arrays that may be
  /// null. sort_type and order must match the enum definitions.
  /// </summary>
  [Serializable]
  public class GiftSortListPageResponseData {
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
    ///プレゼントの種類
    /// </summary>
    [MessagePackMember(4)]
    public GameEnum.GiftType gift_type;

    /// <summary>
    ///カードレア度の配列
    /// </summary>
    [MessagePackMember(5)]
    public int[] card_rarities;

    /// <summary>
    ///アビリティレア度の配列
    /// </summary>
    [MessagePackMember(6)]
    public int[] ability_rarities;

    /// <summary>
    ///ソート方法
    /// </summary>
    [MessagePackMember(7)]
    public GameEnum.GiftSortType sort_type;

    /// <summary>
    ///並び順
    /// </summary>
    [MessagePackMember(8)]
    public GameEnum.Order order;
  }
}
