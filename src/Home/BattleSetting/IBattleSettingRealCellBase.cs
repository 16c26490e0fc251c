using UnityEngine;

namespace Home.BattleSetting
{
    /// <summary>
    /// バトル導線内で使用するSRC用インターフェース
    /// </summary>
    public interface IBattleSettingRealCellBase
    {
        /// <summary>
        /// 基準Widget
        /// </summary>
        UIWidget animationBaseWidget { get; }
    }
}
