namespace Dalnomex.Api
{
    /// <summary>
    /// 敵AI
    /// </summary>
    [global::System.Serializable]
    public class QuestStartWavesEnemiesEnemyAiResponseData
    {
        /// <summary>
        /// enemy_ai_id
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public string enemy_ai_id;
        /// <summary>
        /// ヘイト率
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(1)]
        public global::Dalnomex.Api.QuestStartWavesEnemiesEnemyAiHateRateResponseData hate_rate;
    }
}
