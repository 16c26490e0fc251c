/*
 * Reports one kind of opened reward, as a GiftOpenedType value, and how many of it were given.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  [Serializable]
  public class GiftOpenOpenedResponseData {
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
