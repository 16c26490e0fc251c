using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// A player profile. friend_status is relative to the viewing player. last_access_time is a raw
  /// ulong. deck is an array and favorite a nested object, and either may be null. rank is a plain
  /// int.
  /// </summary>
  [Serializable]
  public class ProfileGetResponseDto {
    /// <summary>
    ///名前
    /// </summary>
    [MessagePackMember(0)]
    public string name;

    /// <summary>
    ///ひとこと
    /// </summary>
    [MessagePackMember(1)]
    public string message;

    /// <summary>
    ///ランク
    /// </summary>
    [MessagePackMember(2)]
    public int rank;

    /// <summary>
    ///招待ID
    /// </summary>
    [MessagePackMember(3)]
    public string invitation_id;

    /// <summary>
    ///最終ログイン日
    /// </summary>
    [MessagePackMember(4)]
    public ulong last_access_time;

    /// <summary>
    ///自分と相手との関係
    /// </summary>
    [MessagePackMember(5)]
    public GameEnum.FriendStatus friend_status;

    /// <summary>
    ///グレードID
    /// </summary>
    [MessagePackMember(6)]
    public string grade_id;

    /// <summary>
    ///デッキの情報
    /// </summary>
    [MessagePackMember(7)]
    public ProfileGetDeckResponseData[] deck;

    /// <summary>
    ///お気に入りキャラの情報
    /// </summary>
    [MessagePackMember(8)]
    public ProfileGetFavoriteResponseData favorite;
  }
}
