using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// One home screen banner: ID, image path and link.
  /// </summary>
  [Serializable]
  public class MypageBannerListListResponseData {
    /// <summary>
    ///バナーID
    /// </summary>
    [MessagePackMember(0)]
    public string banner_id;

    /// <summary>
    ///画像のパス
    /// </summary>
    [MessagePackMember(1)]
    public string image_path;

    /// <summary>
    ///リンク先の情報
    /// </summary>
    [MessagePackMember(2)]
    public MypageBannerListListLinkResponseData link;
  }
}
