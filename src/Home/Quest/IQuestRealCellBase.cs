using UnityEngine;

namespace Home.Quest
{
    /// <summary>
    /// クエスト選択画面で使用するSRC用インターフェース
    /// </summary>
    public interface IQuestRealCellBase
    {
        /// <summary>
        /// 基準Widget
        /// </summary>
        UIWidget animationBaseWidget { get; }
    }
}
