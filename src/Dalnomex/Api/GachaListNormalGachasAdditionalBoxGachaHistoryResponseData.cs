/*
 * Holds one box-gacha history entry as a prize ID and an int count, MessagePack-serialized by
 * member index.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  [Serializable]
  public class GachaListNormalGachasAdditionalBoxGachaHistoryResponseData {
    /// <summary>
    ///賞品ID
    /// </summary>
    [MessagePackMember(0)]
    public string prize_id;

    /// <summary>
    ///取得回数
    /// </summary>
    [MessagePackMember(1)]
    public int count;
  }
}
