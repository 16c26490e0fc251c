using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// Invitation screen banner entry, with the same layout as the gacha banners.
  /// </summary>
  [Serializable]
  public class InvitationGetBannersResponseData {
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
    ///リンク
    /// </summary>
    [MessagePackMember(2)]
    public InvitationGetBannersLinkResponseData link;
  }
}
