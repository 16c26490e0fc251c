namespace Dalnomex.Api
{
    /// <summary>
    /// スキル効果
    /// </summary>
    /// <remarks>検査の因果関係は別途考慮するものとする</remarks>
    [global::System.Serializable]
    public class QuestStartWavesEnemiesSkillsEffectResponseData
    {
        /// <summary>
        /// 効果リスト
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public global::Dalnomex.Api.QuestStartWavesEnemiesSkillsEffectEffectListResponseData[] effect_list;
        /// <summary>
        /// 再使用に必要なSPの高騰値
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(1)]
        public int cool_down;
    }
}
