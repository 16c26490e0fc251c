/*
 * Groups one gacha series ID with its banner and gacha arrays; member ids 0 to 2 set the
 * MessagePack field positions, so renumbering breaks decoding.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  [Serializable]
  public class GachaListNormalResponseData {
    /// <summary>
    ///ガチャシリーズID
    /// </summary>
    [MessagePackMember(0)]
    public string gacha_series_id;

    /// <summary>
    ///バナーデータ
    /// </summary>
    [MessagePackMember(1)]
    public GachaListNormalBannersResponseData[] banners;

    /// <summary>
    ///ガチャデータ
    /// </summary>
    [MessagePackMember(2)]
    public GachaListNormalGachasResponseData[] gachas;
  }
}
