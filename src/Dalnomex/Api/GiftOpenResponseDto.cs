using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// Result of opening gifts. total counts opened gifts. The opened, new_dresses and new_characters
  /// arrays can be empty or null, and err_code may accompany partial results.
  /// </summary>
  [Serializable]
  public class GiftOpenResponseDto {
    /// <summary>
    ///エラーコード
    /// </summary>
    [MessagePackMember(0)]
    public string err_code;

    /// <summary>
    ///開けた総件数
    /// </summary>
    [MessagePackMember(1)]
    public int total;

    /// <summary>
    ///開けた報酬の詳細
    /// </summary>
    [MessagePackMember(2)]
    public GiftOpenOpenedResponseData[] opened;

    /// <summary>
    ///開けることで新しく取得した衣装の情報の配列
    /// </summary>
    [MessagePackMember(3)]
    public GiftOpenNewDressesResponseData[] new_dresses;

    /// <summary>
    ///開けることで取得した新しいキャラクターIDを表す配列
    /// </summary>
    [MessagePackMember(4)]
    public GiftOpenNewCharactersResponseData[] new_characters;
  }
}
