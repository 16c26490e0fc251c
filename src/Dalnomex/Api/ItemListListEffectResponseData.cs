using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
  /// <summary>
  /// Item effect parameters. Which of rarity, times, gacha_type and value matter depends on
  /// category, and unused ones decode to their defaults.
  /// </summary>
  [Serializable]
  public class ItemListListEffectResponseData {
    /// <summary>
    ///アイテムのカテゴリ
    /// </summary>
    [MessagePackMember(0)]
    public GameEnum.ItemCategory category;

    /// <summary>
    ///アイテムの効果の対象となるカードのレア度
    /// </summary>
    [MessagePackMember(1)]
    public int rarity;

    /// <summary>
    ///アイテムの効果回数
    /// </summary>
    [MessagePackMember(2)]
    public int times;

    /// <summary>
    ///アイテムの効果対象のガチャ種別
    /// </summary>
    [MessagePackMember(3)]
    public GameEnum.GachaType gacha_type;

    /// <summary>
    ///アイテムの効果値
    /// </summary>
    [MessagePackMember(4)]
    public int value;
  }
}
