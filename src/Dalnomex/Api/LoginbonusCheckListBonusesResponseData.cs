/*
 * Pairs one login-bonus reward with a resource ID, as MessagePack members 0 and 1.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  [Serializable]
  public class LoginbonusCheckListBonusesResponseData {
    /// <summary>
    ///報酬
    /// </summary>
    [MessagePackMember(0)]
    public RewardDto reward;

    /// <summary>
    ///リソースID
    /// </summary>
    [MessagePackMember(1)]
    public string resource_id;
  }
}
