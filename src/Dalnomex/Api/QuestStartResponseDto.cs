using MsgPack.Serialization;

namespace Dalnomex.Api
{
    /// <summary>
    /// クエスト開始レスポンスDTO: the battle token, the waves of enemies, the player's deck cards,
    /// the supporter and the stage model.
    /// </summary>
    [System.Serializable]
    public class QuestStartResponseDto
    {
        [MessagePackMember(0)]
        public string stage_id;
        /// <summary>
        /// クエスト終了時に送るトークン
        /// </summary>
        [MessagePackMember(1)]
        public string token;
        /// <summary>
        /// 途中で終えたときに戻るスタミナ
        /// </summary>
        [MessagePackMember(2)]
        public int return_stamina;
        [MessagePackMember(3)]
        public QuestStartWavesResponseData[] waves;
        [MessagePackMember(4)]
        public QuestStartDeckCardsResponseData[] deck_cards;
        [MessagePackMember(5)]
        public QuestStartSupporterResponseData supporter;
        [MessagePackMember(6)]
        public QuestStartStageModelResponseData stage_model;
    }
}
