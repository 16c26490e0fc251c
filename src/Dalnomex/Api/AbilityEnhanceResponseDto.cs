namespace Dalnomex.Api
{
	/// <summary> 自身以外のスーパーキャラクターの能力の加護を付与するリクエストレスポンスDTO </summary>
	[System.Serializable]
	public class AbilityEnhanceResponseDto
	{
		/// <summary> 成功フラグ </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public bool success;
		/// <summary> 大成功フラグ </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public bool great_success;
		/// <summary> 付与前の能力データ </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public global::Dalnomex.Api.AbilityEnhanceBeforeResponseData before;
		/// <summary> 付与後の能力データ </summary>
		[MsgPack.Serialization.MessagePackMember(3)]
		public global::Dalnomex.Api.AbilityEnhanceAfterResponseData after;
		/// <summary> 消費情報 </summary>
		[MsgPack.Serialization.MessagePackMember(4)]
		public global::Dalnomex.Api.ConsumptionDto consumptions;
	}

	/// <summary> 自身以外のスーパーキャラクターの能力の加護を付与するリクエストレスポンスDTO、付与後の能力データファイルレスポンスデータ </summary>
	[System.Serializable]
	public class AbilityEnhanceAfterResponseData
	{
		/// <summary> 能力レベル </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public int level;
		/// <summary> メイン効能 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public global::Dalnomex.Api.AbilityEnhanceAfterMainEffectResponseData main_effect;
		/// <summary> サブ効能一覧 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public global::Dalnomex.Api.AbilityEnhanceAfterSubEffectsResponseData[] sub_effects;
	}

	/// <summary> 自身以外のスーパーキャラクターの能力の加護を付与するリクエストレスポンスDTO、付与後の能力データファイルレスポンスデータ、サブ効能クラス </summary>
	[System.Serializable]
	public class AbilityEnhanceAfterSubEffectsResponseData
	{
		/// <summary> 効能タイプ値 </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public global::GameEnum.AbilityEffectType effect_type;
		/// <summary> 効能値(実数) </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public int value;
		/// <summary> 効能値のタイプ値 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public global::GameEnum.AbilityValueType value_type;
	}

	/// <summary> 自身以外のスーパーキャラクターの能力の加護を付与するリクエストレスポンスDTO、付与後の能力データファイルレスポンスデータ、メイン効能クラス </summary>
	[System.Serializable]
	public class AbilityEnhanceAfterMainEffectResponseData
	{
		/// <summary> 効能タイプ値 </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public global::GameEnum.AbilityEffectType effect_type;
		/// <summary> 効能値(実数) </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public int value;
		/// <summary> 効能値のタイプ値 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public global::GameEnum.AbilityValueType value_type;
	}

	/// <summary> 自身以外のスーパーキャラクターの能力の加護を付与するリクエストレスポンスDTO、付与前の能力データファイルレスポンスデータ </summary>
	[System.Serializable]
	public class AbilityEnhanceBeforeResponseData
	{
		/// <summary> 能力レベル </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public int level;
		/// <summary> メイン効能 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public global::Dalnomex.Api.AbilityEnhanceBeforeMainEffectResponseData main_effect;
		/// <summary> サブ効能一覧 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public global::Dalnomex.Api.AbilityEnhanceBeforeSubEffectsResponseData[] sub_effects;
	}

	/// <summary> 自身以外のスーパーキャラクターの能力の加護を付与するリクエストレスポンスDTO、付与前の能力データファイルレスポンスデータ、サブ効能クラス </summary>
	[System.Serializable]
	public class AbilityEnhanceBeforeSubEffectsResponseData
	{
		/// <summary> 効能タイプ値 </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public global::GameEnum.AbilityEffectType effect_type;
		/// <summary> 効能値(実数) </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public int value;
		/// <summary> 効能値のタイプ値 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public global::GameEnum.AbilityValueType value_type;
	}

	/// <summary> 自身以外のスーパーキャラクターの能力の加護を付与するリクエストレスポンスDTO、付与前の能力データファイルレスポンスデータ、メイン効能クラス </summary>
	[System.Serializable]
	public class AbilityEnhanceBeforeMainEffectResponseData
	{
		/// <summary> 効能タイプ値 </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public global::GameEnum.AbilityEffectType effect_type;
		/// <summary> 効能値(実数) </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public int value;
		/// <summary> 効能値のタイプ値 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public global::GameEnum.AbilityValueType value_type;
	}

	/// <summary> 自身以外のスーパーキャラクターの能力の一括装填リクエストレスポンスDTO </summary>
	[System.Serializable]
	public class AbilityMultiSetResponseDto
	{
		/// <summary> 成功したか </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public bool success;
	}

	/// <summary> 自身のスーパーキャラクターの能力の加護を消去するリクエストレスポンスDTO </summary>
	[System.Serializable]
	public class AbilityResetResponseDto
	{
		/// <summary> リセット後の能力データ </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public global::Dalnomex.Api.AbilityResetAfterResponseData after;
		/// <summary> 消費情報 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public global::Dalnomex.Api.ConsumptionDto consumptions;
	}

	/// <summary> 自身のスーパーキャラクターの能力の加護を消去するリクエストレスポンスDTO、リセット後の能力データレスポンスデータ </summary>
	[System.Serializable]
	public class AbilityResetAfterResponseData
	{
		/// <summary> 能力レベル </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public int level;
		/// <summary> メイン効能 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public global::Dalnomex.Api.AbilityResetAfterMainEffectResponseData main_effect;
		/// <summary> サブ効能一覧 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public global::Dalnomex.Api.AbilityResetAfterSubEffectsResponseData[] sub_effects;
	}

	/// <summary> 自身のスーパーキャラクターの能力の加護を消去するリクエストレスポンスDTO、リセット後の能力データレスポンスデータ、サブ効能クラス </summary>
	[System.Serializable]
	public class AbilityResetAfterSubEffectsResponseData
	{
		/// <summary> 効能タイプ値 </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public global::GameEnum.AbilityEffectType effect_type;
		/// <summary> 効能値(実数) </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public int value;
		/// <summary> 効能値のタイプ値 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public global::GameEnum.AbilityValueType value_type;
	}

	/// <summary> 自身のスーパーキャラクターの能力の加護を消去するリクエストレスポンスDTO、リセット後の能力データレスポンスデータ、メイン効能クラス </summary>
	[System.Serializable]
	public class AbilityResetAfterMainEffectResponseData
	{
		/// <summary> 効能タイプ値 </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public global::GameEnum.AbilityEffectType effect_type;
		/// <summary> 効能値(実数) </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public int value;
		/// <summary> 効能値のタイプ値 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public global::GameEnum.AbilityValueType value_type;
	}

	/// <summary> 自身以外のスーパーキャラクターの能力を売却するリクエストレスポンスDTO </summary>
	[System.Serializable]
	public class AbilitySellResponseDto
	{
		/// <summary> 報酬情報 </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public global::Dalnomex.Api.RewardDto rewards;
	}

	/// <summary> 自身以外のスーパーキャラクターの能力の装填リクエストレスポンスDTO </summary>
	[System.Serializable]
	public class AbilitySetResponseDto
	{
		/// <summary> 成功したか </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public bool success;
	}

	/// <summary> スーパーキャラクターからすべての能力を外すリクエストレスポンスDTO </summary>
	[System.Serializable]
	public class AbilityUnsetAllResponseDto
	{
		/// <summary> 成功したか </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public bool success;
	}
}
