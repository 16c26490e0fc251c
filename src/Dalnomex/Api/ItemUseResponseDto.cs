using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// Result of using an item: updated stamina, updated BP, and what was consumed.
  /// </summary>
  [Serializable]
  public class ItemUseResponseDto {
    /// <summary>
    ///スタミナパラメータ
    /// </summary>
    [MessagePackMember(0)]
    public ItemUseStaminaResponseData stamina;

    /// <summary>
    ///BPパラメータ
    /// </summary>
    [MessagePackMember(1)]
    public ItemUseBpResponseData bp;

    /// <summary>
    ///消費リスト
    /// </summary>
    [MessagePackMember(2)]
    public ConsumptionDto consumptions;
  }
}
