/*
 * Copies the earlier stage result data (grade, score, max boss damage, turns and total damage) out
 * of the quest-end before_data.
 */
namespace Network
{
	/// <summary>
	/// ステージのスコア情報
	/// </summary>
	public class StageScoreInfo
	{
		/// <summary>
		/// グレード
		/// </summary>
        public GameEnum.QuestStageGrade grade
        {
            get; private set;
        }

		/// <summary>
		/// スコア
		/// </summary>
        public int score
        {
			get;
			private set;
        }

		/// <summary>
		/// 最大ダメージ
		/// </summary>
        public int maxBossDamage
        {
			get;
			private set;
        }

		/// <summary>
		/// 使用ターン数
		/// </summary>
        public int turn
        {
			get;
			private set;
        }

		/// <summary>
		/// 合計ダメージ
		/// </summary>
        public int totalDamage
        {
			get;
			private set;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public StageScoreInfo(Dalnomex.Api.QuestEndBeforeDataResponseData dto)
        {
            grade = dto.grade;
            // A grade of None with a score of 0 or less is shown as C. For example, score 0 with
            // grade None gives C, while score 0 with grade B stays B.
            if (dto.score <= 0 && grade == GameEnum.QuestStageGrade.None)
            {
                grade = GameEnum.QuestStageGrade.C;
            }
            score = dto.score;
            maxBossDamage = dto.max_boss_damage;
            turn = dto.turn;
            totalDamage = dto.total_damage;
        }
    }

}
