using MsgPack.Serialization;

namespace Dalnomex.Api
{
    /// <summary>
    /// 闘技場のライバル一覧レスポンスDTO
    /// </summary>
    [System.Serializable]
    public class ArenaGetRivalsResponseDto
    {
        [MessagePackMember(0)]
        public ArenaGetRivalsRivalsResponseData[] rivals;
    }

    /// <summary>
    /// ライバル: the user, its grade and the cards of its deck (leader first).
    /// </summary>
    [System.Serializable]
    public class ArenaGetRivalsRivalsResponseData
    {
        [MessagePackMember(0)]
        public string user_id;
        [MessagePackMember(1)]
        public string name;
        [MessagePackMember(2)]
        public int rank;
        [MessagePackMember(3)]
        public string grade_id;
        /// <summary>
        /// デッキのカードLvの合計
        /// </summary>
        [MessagePackMember(4)]
        public int sum;
        [MessagePackMember(5)]
        public ArenaGetRivalsRivalsCardsResponseData[] cards;
        /// <summary>
        /// カードの平均Lv
        /// </summary>
        [MessagePackMember(6)]
        public int average_level;
    }
}
