/*
 * Reports as one flag whether registering an invitation ID succeeded.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  [Serializable]
  public class InvitationRegisterResponseDto {
    /// <summary>
    ///成功の真偽値
    /// </summary>
    [MessagePackMember(0)]
    public bool success;
  }
}
