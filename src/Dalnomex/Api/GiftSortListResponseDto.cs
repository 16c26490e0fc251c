/*
 * Pairs a page of gift entries with the paging, rarity filters, sort type and order of the sorted
 * list.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  [Serializable]
  public class GiftSortListResponseDto {
    /// <summary>
    ///プレゼント一覧
    /// </summary>
    [MessagePackMember(0)]
    public GiftSortListListResponseData[] list;

    /// <summary>
    ///ページ送り情報
    /// </summary>
    [MessagePackMember(1)]
    public GiftSortListPageResponseData page;
  }
}
