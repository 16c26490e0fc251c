using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// One mission inside an event group. status is a string, and is_complete is sent separately, so
  /// do not infer one from the other or from progress.
  /// </summary>
  [Serializable]
  public class MissionListMissionsEventListListResponseData {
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
