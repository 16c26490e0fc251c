/*
 * Names one mission that can be provided, by its string ID.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  [Serializable]
  public class MissionCheckListResponseData {
    /// <summary>
    ///提供可能なミッションID
    /// </summary>
    [MessagePackMember(0)]
    public string mission_id;
  }
}
