using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// One regular mission. Its layout matches the event mission row, but the types are separate, so
  /// keep their indices in step.
  /// </summary>
  [Serializable]
  public class MissionListMissionsListResponseData {
    /// <summary>
    ///ミッションID
    /// </summary>
    [MessagePackMember(0)]
    public string mission_id;

    /// <summary>
    ///デイリーミッションかどうか
    /// </summary>
    [MessagePackMember(1)]
    public bool is_daily;

    /// <summary>
    ///進捗状況
    /// </summary>
    [MessagePackMember(2)]
    public int progress;

    /// <summary>
    ///ミッション状態
    /// </summary>
    [MessagePackMember(3)]
    public string status;

    /// <summary>
    ///ミッションを達成しているかどうか
    /// </summary>
    [MessagePackMember(4)]
    public bool is_complete;
  }
}
