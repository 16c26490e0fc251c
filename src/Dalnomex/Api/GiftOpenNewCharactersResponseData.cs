/*
 * Names one character newly obtained by opening a gift, by string ID.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  [Serializable]
  public class GiftOpenNewCharactersResponseData {
    /// <summary>
    ///新しく取得したキャラクターのID
    /// </summary>
    [MessagePackMember(0)]
    public string character_id;
  }
}
