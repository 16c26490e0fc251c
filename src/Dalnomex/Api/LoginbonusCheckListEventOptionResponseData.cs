/*
 * Holds the presentation data for an event login bonus: background, title and character resource
 * IDs, the targeted card IDs, and the last-reward and attention messages.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// Member ids 0 to 5 set each field's MessagePack position, so inserting or renumbering a member
  /// breaks decoding of payloads encoded with the old layout.
  /// </summary>
  [Serializable]
  public class LoginbonusCheckListEventOptionResponseData {
    /// <summary>
    ///イベントログインボーナス時の背景のリソースID
    /// </summary>
    [MessagePackMember(0)]
    public string background_resource_id;

    /// <summary>
    ///イベントログインボーナス時のタイトルのリソースID
    /// </summary>
    [MessagePackMember(1)]
    public string title_resource_id;

    /// <summary>
    ///イベントログインボーナス時のキャラクターのリソースID
    /// </summary>
    [MessagePackMember(2)]
    public string character_resource_id;

    /// <summary>
    ///イベントログインボーナス時に対象となるカードIDリスト
    /// </summary>
    [MessagePackMember(3)]
    public LoginbonusCheckListEventOptionCardIdsResponseData[] card_ids;

    /// <summary>
    ///イベントログインボーナス時の最後の報酬メッセージ
    /// </summary>
    [MessagePackMember(4)]
    public string last_reward_message;

    /// <summary>
    ///イベントログインボーナス時の注意メッセージ
    /// </summary>
    [MessagePackMember(5)]
    public string attention_message;
  }
}
