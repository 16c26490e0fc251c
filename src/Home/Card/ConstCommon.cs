namespace Home.Card
{
	/// <summary>
	/// カード画面で共通の定数
	/// </summary>
	public static class ConstCommon
	{
		/// <summary>
		/// ユーザーカードの限界突破段階(UserCardInfo.phaseの値)
		/// </summary>
		public enum USER_CARD_PHASE
		{
			PHASE0 = 0,
			PHASE1 = 1,
			PHASE2 = 2,
		}
	}
}
