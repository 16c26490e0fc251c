/*
 * Summarizes providing mission rewards: a total count, the opened reward kinds with quantities,
 * newly obtained dresses and characters, and a flag for reaching the reward cap.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// Member ids 0 to 4 set the MessagePack field positions, so they must stay in step with the
  /// encoder's layout.
  /// </summary>
  [Serializable]
  public class MissionProvideRewardsResponseDto {
    /// <summary>
    ///ミッション報酬の総数
    /// </summary>
    [MessagePackMember(0)]
    public int total;

    /// <summary>
    ///実際に提供した報酬の詳細
    /// </summary>
    [MessagePackMember(1)]
    public MissionProvideRewardsOpenedResponseData[] opened;

    /// <summary>
    ///提供することで新しく提供した衣装の情報の配列
    /// </summary>
    [MessagePackMember(2)]
    public MissionProvideRewardsNewDressesResponseData[] new_dresses;

    /// <summary>
    ///提供することで取得した新しいキャラクターIDを表す配列
    /// </summary>
    [MessagePackMember(3)]
    public MissionProvideRewardsNewCharactersResponseData[] new_characters;

    /// <summary>
    ///報酬最大数に達しているかのフラグ
    /// </summary>
    [MessagePackMember(4)]
    public bool is_upper_limit;
  }
}
