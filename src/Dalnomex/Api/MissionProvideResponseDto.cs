/*
 * Wraps the single RewardDto returned when one mission is provided.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  [Serializable]
  public class MissionProvideResponseDto {
    /// <summary>
    ///RewardDto
    /// </summary>
    [MessagePackMember(0)]
    public RewardDto rewards;
  }
}
