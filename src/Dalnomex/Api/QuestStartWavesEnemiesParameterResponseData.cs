namespace Dalnomex.Api
{
    /// <summary>
    /// スキル効果加味後ステータス
    /// </summary>
    /// <remarks>
    /// アビリティ補正は加味されていない値
    /// パーセント計算含む
    /// </remarks>
    [global::System.Serializable]
    public class QuestStartWavesEnemiesParameterResponseData
    {
        /// <summary>
        /// 体力
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public int health;
        /// <summary>
        /// 攻撃
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(1)]
        public int attack;
        /// <summary>
        /// 防御
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(2)]
        public int defense;
        /// <summary>
        /// 素早さ
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(3)]
        public int speed;
        /// <summary>
        /// 会心率
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(4)]
        public int critical_rate;
        /// <summary>
        /// 回避
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(5)]
        public int agility;
        /// <summary>
        /// 命中
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(6)]
        public int accuracy;
    }
}
