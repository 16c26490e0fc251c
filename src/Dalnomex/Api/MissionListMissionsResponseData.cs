/*
 * Groups one mission category with its mission entries and its event missions, each event carrying
 * its own lock flag, all-received flag and mission list.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  [Serializable]
  public class MissionListMissionsResponseData {
    /// <summary>
    ///ミッションカテゴリ
    /// </summary>
    [MessagePackMember(0)]
    public string category;

    /// <summary>
    ///ミッションのリスト
    /// </summary>
    [MessagePackMember(1)]
    public MissionListMissionsListResponseData[] list;

    /// <summary>
    ///イベントミッションの一覧
    /// </summary>
    [MessagePackMember(2)]
    public MissionListMissionsEventListResponseData[] event_list;
  }
}
