/*
 * Pairs a dress newly obtained from opening a gift with the ID of its linked card story.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  [Serializable]
  public class GiftOpenNewDressesResponseData {
    /// <summary>
    ///衣装ID
    /// </summary>
    [MessagePackMember(0)]
    public string dress_id;

    /// <summary>
    ///ストーリーID
    /// </summary>
    [MessagePackMember(1)]
    public string card_story_id;
  }
}
