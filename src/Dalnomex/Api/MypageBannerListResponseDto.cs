/*
 * Wraps the array of my-page banners, each with an image path and link.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  [Serializable]
  public class MypageBannerListResponseDto {
    /// <summary>
    ///バナー情報リスト
    /// </summary>
    [MessagePackMember(0)]
    public MypageBannerListListResponseData[] list;
  }
}
