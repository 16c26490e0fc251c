/*
 * Describes a profile's favorite character by ID, with a feeling string, the user's intimacy with
 * that character and the character's dresses.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// Member ids 0 to 3 set the MessagePack field positions.
  /// </summary>
  [Serializable]
  public class ProfileGetFavoriteResponseData {
    /// <summary>
    ///お気に入りキャラクターID
    /// </summary>
    [MessagePackMember(0)]
    public string character_id;

    /// <summary>
    ///お気に入りキャラクターの心境
    /// </summary>
    [MessagePackMember(1)]
    public string feeling;

    /// <summary>
    ///ユーザーのキャラクターへの好感度
    /// </summary>
    [MessagePackMember(2)]
    public ProfileGetFavoriteIntimacyResponseData intimacy;

    /// <summary>
    ///お気に入りキャラクターの衣装
    /// </summary>
    [MessagePackMember(3)]
    public ProfileGetFavoriteDressesResponseData[] dresses;
  }
}
