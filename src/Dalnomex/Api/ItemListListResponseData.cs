using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// One owned item. term, effect and time are nested objects that may decode as null. quantity is
  /// the owned count, and zero is representable.
  /// </summary>
  [Serializable]
  public class ItemListListResponseData {
    /// <summary>
    ///アイテムのID
    /// </summary>
    [MessagePackMember(0)]
    public string item_id;

    /// <summary>
    ///アイテムの名前
    /// </summary>
    [MessagePackMember(1)]
    public string name;

    /// <summary>
    ///アイテムの所持数
    /// </summary>
    [MessagePackMember(2)]
    public int quantity;

    /// <summary>
    ///アイテムの説明
    /// </summary>
    [MessagePackMember(3)]
    public string description;

    /// <summary>
    ///アイテムの利用期限
    /// </summary>
    [MessagePackMember(4)]
    public ItemListListTermResponseData term;

    /// <summary>
    ///アイテムの効果
    /// </summary>
    [MessagePackMember(5)]
    public ItemListListEffectResponseData effect;

    /// <summary>
    ///時間
    /// </summary>
    [MessagePackMember(6)]
    public ItemListListTimeResponseData time;
  }
}
