using Game;
using System.Collections.Generic;

namespace Network
{
    /// <summary>
    /// バトル開始情報
    /// </summary>
    public interface IBattleStartInfo
    {
        /// <summary>
        /// トークン
        /// </summary>
        string token { get; }

        /// <summary>
        /// バトルシチュエーション情報
        /// </summary>
        BattleSituationData situation { get; }

        /// <summary>
        /// キャラクター情報
        /// </summary>
        List<BattleCharacterData> characters { get; }

        /// <summary>
        /// 背景情報
        /// </summary>
        BattleBackgroundData background { get; }
    }
}
