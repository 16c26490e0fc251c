/*
 * Reports one kind of reward given when providing all missions, as a GiftOpenedType value and a
 * quantity.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  [Serializable]
  public class MissionProvideAllOpenedResponseData {
    /// <summary>
    ///開けた報酬の種類
    /// </summary>
    [MessagePackMember(0)]
    public GameEnum.GiftOpenedType type;

    /// <summary>
    ///報酬の数
    /// </summary>
    [MessagePackMember(1)]
    public int quantity;
  }
}
