/*
 * Wraps the array of price-set packages, each with its own reward list.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  [Serializable]
  public class IAPInfoDataResponseDto {
    /// <summary>
    ///プライスセット情報配列
    /// </summary>
    [MessagePackMember(0)]
    public IAPInfoPackageResponseData[] package_data;
  }
}
