using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// One login bonus track. day, next and round are plain ints, with round counting repeat cycles.
  /// event_option is used for event bonuses and may be null for others. bonuses lists the rewards.
  /// </summary>
  [Serializable]
  public class LoginbonusCheckListResponseData {
    /// <summary>
    ///ログインボーナスID
    /// </summary>
    [MessagePackMember(0)]
    public string login_bonus_id;

    /// <summary>
    ///ログインボーナスの種類
    /// </summary>
    [MessagePackMember(1)]
    public GameEnum.LoginBonusType type;

    /// <summary>
    ///何日目か
    /// </summary>
    [MessagePackMember(2)]
    public int day;

    /// <summary>
    ///次のボーナスの受取日数
    /// </summary>
    [MessagePackMember(3)]
    public int next;

    /// <summary>
    ///何周目か
    /// </summary>
    [MessagePackMember(4)]
    public int round;

    /// <summary>
    ///ボーナス
    /// </summary>
    [MessagePackMember(5)]
    public LoginbonusCheckListBonusesResponseData[] bonuses;

    /// <summary>
    ///イベント演出情報
    /// </summary>
    [MessagePackMember(6)]
    public LoginbonusCheckListEventOptionResponseData event_option;
  }
}
