/*
 * Wraps the array of providable missions, each named only by its ID.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  [Serializable]
  public class MissionCheckResponseDto {
    /// <summary>
    ///提供可能なミッション
    /// </summary>
    [MessagePackMember(0)]
    public MissionCheckListResponseData[] list;
  }
}
