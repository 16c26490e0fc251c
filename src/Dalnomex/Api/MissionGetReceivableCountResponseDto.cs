/*
 * Reports how many missions can be provided, as a single int count.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  [Serializable]
  public class MissionGetReceivableCountResponseDto {
    /// <summary>
    ///提供可能なミッションの件数
    /// </summary>
    [MessagePackMember(0)]
    public int receivable_count;
  }
}
