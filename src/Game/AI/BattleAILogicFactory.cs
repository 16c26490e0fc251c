/*
 * Every call returns a new CommonAILogic for the given character and fixed info, whatever their
 * content.
 */
namespace Game.AI
{
    /// <summary>
    /// バトルAIロジックの生成クラス
    /// </summary>
    public class BattleAILogicFactory
    {
        public BattleAILogicFactory()
        {
        }


        public static BattleAILogicBase CreateAILogic( BattleFixedInfo battleFixedInfo, BattleCharacterInfo character )
        {
            return new CommonAILogic( battleFixedInfo, character );
        }
    }
}
