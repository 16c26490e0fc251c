/*
 * Pairs a page of gift entries with paging and filter state such as limit, offset, total and
 * order.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  [Serializable]
  public class GiftListResponseDto {
    /// <summary>
    ///プレゼント一覧
    /// </summary>
    [MessagePackMember(0)]
    public GiftListListResponseData[] list;

    /// <summary>
    ///ページ送り情報
    /// </summary>
    [MessagePackMember(1)]
    public GiftListPageResponseData page;
  }
}
