using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// The player's invitation ID, the count of registered invitation IDs, and related banners.
  /// </summary>
  [Serializable]
  public class InvitationGetResponseDto {
    /// <summary>
    ///招待ID
    /// </summary>
    [MessagePackMember(0)]
    public string invitation_id;

    /// <summary>
    ///登録済みの招待IDの数
    /// </summary>
    [MessagePackMember(1)]
    public int invitation_count;

    /// <summary>
    ///バナーデータ
    /// </summary>
    [MessagePackMember(2)]
    public InvitationGetBannersResponseData[] banners;
  }
}
