namespace Home.Quest
{
	/// <summary>
	/// クエストの難易度ごとの表示
	/// </summary>
	public static class QuestDifficultyExtension
	{
		// ステージセルの下地スプライトは "img_quest_stage_base_" + 難易度名(小文字)
		private const string BASE_SPRITE_PREFIX = "img_quest_stage_base_";

		/// <summary>
		/// ステージセルの下地スプライト名
		/// </summary>
		public static string GetBaseSprite(this GameEnum.Difficulty difficulty)
		{
			return BASE_SPRITE_PREFIX + difficulty.ToString().ToLower();
		}
	}
}
