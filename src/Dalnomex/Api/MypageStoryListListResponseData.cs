using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// One home story entry. gadget is a string array that may be null, and content is an opaque
  /// string.
  /// </summary>
  [Serializable]
  public class MypageStoryListListResponseData {
    /// <summary>
    ///ストーリーデータを一意に識別するためのID
    /// </summary>
    [MessagePackMember(0)]
    public string story_data_id;

    /// <summary>
    ///ガジェットの配列
    /// </summary>
    [MessagePackMember(1)]
    public string[] gadget;

    /// <summary>
    ///ストーリーコンテンツ
    /// </summary>
    [MessagePackMember(2)]
    public string content;
  }
}
