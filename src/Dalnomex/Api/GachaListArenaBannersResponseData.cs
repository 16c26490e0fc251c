using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// Arena banner entry. The MessagePackMember indices fix each field's position on the wire, so
  /// renumbering breaks decoding of server payloads.
  /// </summary>
  [Serializable]
  public class GachaListArenaBannersResponseData {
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
    public GachaListArenaBannersLinkResponseData link;
  }
}
