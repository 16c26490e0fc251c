/*
 * Pairs one page of gift-history entries with the paging data (total, limit, offset) that locates
 * that page.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  [Serializable]
  public class GiftHistoryResponseDto {
    /// <summary>
    ///プレゼント一覧
    /// </summary>
    [MessagePackMember(0)]
    public GiftHistoryListResponseData[] list;

    /// <summary>
    ///ページ送り情報
    /// </summary>
    [MessagePackMember(1)]
    public GiftHistoryPageResponseData page;
  }
}
