using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// One event mission group. locked and all_received are independent flags sent by the server.
  /// list holds its missions.
  /// </summary>
  [Serializable]
  public class MissionListMissionsEventListResponseData {
    /// <summary>
    ///イベントミッションID
    /// </summary>
    [MessagePackMember(0)]
    public string mission_event_id;

    /// <summary>
    ///ロックされているかどうか
    /// </summary>
    [MessagePackMember(1)]
    public bool locked;

    /// <summary>
    ///報酬を全受取完了しているかどうか
    /// </summary>
    [MessagePackMember(2)]
    public bool all_received;

    /// <summary>
    ///ミッションリスト
    /// </summary>
    [MessagePackMember(3)]
    public MissionListMissionsEventListListResponseData[] list;
  }
}
