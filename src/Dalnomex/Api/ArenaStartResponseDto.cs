using MsgPack.Serialization;

namespace Dalnomex.Api
{
    /// <summary>
    /// 闘技場バトル開始レスポンスDTO: the battle token, the rival and its cards, the player's deck
    /// cards, their positions and the stage model.
    /// </summary>
    [System.Serializable]
    public class ArenaStartResponseDto
    {
        /// <summary>
        /// バトル終了時に送るトークン
        /// </summary>
        [MessagePackMember(0)]
        public string token;
        [MessagePackMember(1)]
        public string rival_id;
        [MessagePackMember(2)]
        public ArenaStartRivalCardsResponseData[] rival_cards;
        [MessagePackMember(3)]
        public ArenaStartDeckCardsResponseData[] deck_cards;
        [MessagePackMember(4)]
        public ArenaStartCharacterPositionListResponseData[] character_position_list;
        [MessagePackMember(5)]
        public ArenaStartStageModelResponseData stage_model;
    }
}
