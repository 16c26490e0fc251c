using System;

namespace Game.AI
{
    /// <summary>
    /// AIの処理のNullObjectについて定義したクラス。
    /// </summary>
    [Obsolete("ただのサンプル.")]
    public class SimpleAILogic : BattleAILogicBase
    {
        /// <summary>
        /// SimpleAILogicのコンストラクタ
        /// </summary>
        /// <param name="actor">行動するキャラクター</param>
        public SimpleAILogic( BattleCharacterInfo actor ) : base( actor )
        {
        }
    }
}
