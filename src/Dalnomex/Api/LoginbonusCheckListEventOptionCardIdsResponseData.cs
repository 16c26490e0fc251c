/*
 * Names one card, by string ID, that an event login bonus targets.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  [Serializable]
  public class LoginbonusCheckListEventOptionCardIdsResponseData {
    /// <summary>
    ///イベントログインボーナス時に対象となるカードID
    /// </summary>
    [MessagePackMember(0)]
    public string card_id;
  }
}
