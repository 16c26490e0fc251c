/*
 * Names one character newly obtained from mission rewards, by string ID.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  [Serializable]
  public class MissionProvideRewardsNewCharactersResponseData {
    /// <summary>
    ///新しく取得したキャラクターのID
    /// </summary>
    [MessagePackMember(0)]
    public string character_id;
  }
}
