/*
 * Reports as one flag whether an invitation ID is already registered.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  [Serializable]
  public class InvitationGetRegistrationStatusResponseDto {
    /// <summary>
    ///招待ID登録状態
    /// </summary>
    [MessagePackMember(0)]
    public bool already_registered;
  }
}
