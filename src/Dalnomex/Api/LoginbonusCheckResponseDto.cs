/*
 * Wraps the array of login bonuses returned by a login-bonus check.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  [Serializable]
  public class LoginbonusCheckResponseDto {
    /// <summary>
    ///ログインボーナス
    /// </summary>
    [MessagePackMember(0)]
    public LoginbonusCheckListResponseData[] list;
  }
}
