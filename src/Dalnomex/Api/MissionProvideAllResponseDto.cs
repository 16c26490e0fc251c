using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// Result of providing all mission rewards. total counts rewards, and opened gives per-kind
  /// quantities, which may differ from the single rewards object.
  /// </summary>
  [Serializable]
  public class MissionProvideAllResponseDto {
    /// <summary>
    ///RewardDto
    /// </summary>
    [MessagePackMember(0)]
    public RewardDto rewards;

    /// <summary>
    ///ミッション報酬の総数
    /// </summary>
    [MessagePackMember(1)]
    public int total;

    /// <summary>
    ///実際に提供した報酬の詳細
    /// </summary>
    [MessagePackMember(2)]
    public MissionProvideAllOpenedResponseData[] opened;
  }
}
