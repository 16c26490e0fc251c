/*
 * Carries the count of unreceived gifts and the balloon message texts, as MessagePack members 0
 * and 1.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  [Serializable]
  public class GiftCountResponseDto {
    /// <summary>
    ///未受取プレゼントの件数
    /// </summary>
    [MessagePackMember(0)]
    public int count;

    /// <summary>
    ///ふきだしに表示するメッセージのリスト
    /// </summary>
    [MessagePackMember(1)]
    public string[] balloon_message_list;
  }
}
