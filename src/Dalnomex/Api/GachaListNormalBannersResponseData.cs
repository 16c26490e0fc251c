using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// Normal gacha banner entry. Its layout matches the arena banner, but it is a separate type, so
  /// index changes must be made in both.
  /// </summary>
  [Serializable]
  public class GachaListNormalBannersResponseData {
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
    public GachaListNormalBannersLinkResponseData link;
  }
}
