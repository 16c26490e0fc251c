namespace Dalnomex.Api
{
    /// <summary>
    /// モデル情報
    /// </summary>
    [global::System.Serializable]
    public class QuestStartWavesEnemiesModelResponseData
    {
        /// <summary>
        /// 表示に必要なリソース
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public string[] resource_ids;
        /// <summary>
        /// 高さ
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(1)]
        public int height;
        /// <summary>
        /// バトルで使用するアイコン
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(2)]
        public string resource_icon;
        /// <summary>
        /// キャラクターセットID
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(3)]
        public string character_set_id;
        /// <summary>
        /// モーションセットID
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(4)]
        public string motion_set_id;
        /// <summary>
        /// 非表示にするパーツID
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(5)]
        public global::Dalnomex.Api.QuestStartWavesEnemiesModelHidePartsResponseData hide_parts;
        /// <summary>
        /// 表示位置調整
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(6)]
        public global::Dalnomex.Api.QuestStartWavesEnemiesModelPositionResponseData position;
    }
}
