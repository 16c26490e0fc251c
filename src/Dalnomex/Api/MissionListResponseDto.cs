/*
 * Wraps the array of mission categories, each holding its missions and event missions.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  [Serializable]
  public class MissionListResponseDto {
    /// <summary>
    ///ミッションの一覧
    /// </summary>
    [MessagePackMember(0)]
    public MissionListMissionsResponseData[] missions;
  }
}
