namespace Home
{
	/// <summary>
	/// 交換所アイテムの交換数制限の種類
	/// </summary>
	public enum ExchangeLimitType
	{
		/// <summary>月ごとの制限</summary>
		MONTHLY,
		/// <summary>日ごとの制限</summary>
		DAILY,
	}
}
