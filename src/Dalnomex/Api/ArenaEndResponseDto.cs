namespace Dalnomex.Api
{
	/// <summary> 闘技場のバトル終了リクエストレスポンスDTO </summary>
	[System.Serializable]
	public class ArenaEndResponseDto
	{
		/// <summary> バトルユーザーのレスポンス値 </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public global::Dalnomex.Api.ArenaEndUserResponseData user;
		/// <summary> バトルカードのレスポンス値の配列 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public global::Dalnomex.Api.ArenaEndCardResponseData[] card;
		/// <summary> バトルキャラクターのレスポンス値の配列 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public global::Dalnomex.Api.ArenaEndCharacterResponseData[] character;
		/// <summary> 昇格報酬 </summary>
		[MsgPack.Serialization.MessagePackMember(3)]
		public global::Dalnomex.Api.RewardDto promotion_rewards;
		/// <summary> バトル報酬 </summary>
		[MsgPack.Serialization.MessagePackMember(4)]
		public global::Dalnomex.Api.RewardDto battle_rewards;
		/// <summary> ライバルのレスポンス値 </summary>
		[MsgPack.Serialization.MessagePackMember(5)]
		public global::Dalnomex.Api.ArenaEndRivalResponseData rival;
		/// <summary> ライバルユーザのサポートステータス </summary>
		[MsgPack.Serialization.MessagePackMember(6)]
		public global::GameEnum.SupporterStatus rival_status;
	}

	/// <summary> 闘技場のバトル終了リクエストレスポンスDTO、ライバルレスポンス値クラス </summary>
	[System.Serializable]
	public class ArenaEndRivalResponseData
	{
		/// <summary> 表示名 </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public string name;
		/// <summary> ライバルユーザーのユーザーID </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public string user_id;
		/// <summary> ランク </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public int rank;
		/// <summary> 段位ID </summary>
		[MsgPack.Serialization.MessagePackMember(3)]
		public string grade_id;
		/// <summary> 最終アクセス日時のタイムスタンプ </summary>
		[MsgPack.Serialization.MessagePackMember(4)]
		public ulong access;
		/// <summary> カードの平均Lv </summary>
		[MsgPack.Serialization.MessagePackMember(5)]
		public int average_level;
		/// <summary> カードのレスポンス値 </summary>
		[MsgPack.Serialization.MessagePackMember(6)]
		public global::Dalnomex.Api.ArenaEndRivalCardResponseData card;
	}

	/// <summary> 闘技場のバトル終了リクエストレスポンスDTO、ライバルレスポンス値クラス、カードレスポンス値クラス </summary>
	[System.Serializable]
	public class ArenaEndRivalCardResponseData
	{
		/// <summary> メインの保持カード情報 </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public global::Dalnomex.Api.ArenaEndRivalCardMainResponseData main;
		/// <summary> サポートの保持カード情報 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public global::Dalnomex.Api.ArenaEndRivalCardSubResponseData[] sub;
	}

	/// <summary> 闘技場のバトル終了リクエストレスポンスDTO、ライバルレスポンス値クラス、カードレスポンス値クラス、サポートカードクラス </summary>
	[System.Serializable]
	public class ArenaEndRivalCardSubResponseData
	{
		/// <summary> カードのユーザーカードID </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public string user_card_id;
		/// <summary> カードマスタのID </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public string card_id;
		/// <summary> カードの名前 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public string name;
		/// <summary> カードレベル </summary>
		[MsgPack.Serialization.MessagePackMember(3)]
		public int level;
		/// <summary> カードのレベルに基づく現在のフェイズ </summary>
		[MsgPack.Serialization.MessagePackMember(4)]
		public int phase;
		/// <summary> スキルレベル情報 </summary>
		[MsgPack.Serialization.MessagePackMember(5)]
		public global::Dalnomex.Api.ArenaEndRivalCardSubSkillLevelsResponseData skill_levels;
		/// <summary> カードステータス情報 </summary>
		[MsgPack.Serialization.MessagePackMember(6)]
		public global::Dalnomex.Api.ArenaEndRivalCardSubParameterResponseData parameter;
		/// <summary> リソースIDリスト </summary>
		[MsgPack.Serialization.MessagePackMember(7)]
		public string[] resource_ids;
	}

	/// <summary> 闘技場のバトル終了リクエストレスポンスDTO、ライバルレスポンス値クラス、カードレスポンス値クラス、サポートカードクラス、カードステータス情報クラス </summary>
	[System.Serializable]
	public class ArenaEndRivalCardSubParameterResponseData
	{
		/// <summary> HP </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public int health;
		/// <summary> 攻撃力 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public int attack;
		/// <summary> 防御力 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public int defense;
		/// <summary> 速度 </summary>
		[MsgPack.Serialization.MessagePackMember(3)]
		public int speed;
		/// <summary> クリティカル発動確率 </summary>
		[MsgPack.Serialization.MessagePackMember(4)]
		public int critical_rate;
		/// <summary> 回避率 </summary>
		[MsgPack.Serialization.MessagePackMember(5)]
		public int agility;
		/// <summary> 命中率 </summary>
		[MsgPack.Serialization.MessagePackMember(6)]
		public int accuracy;
	}

	/// <summary> 闘技場のバトル終了リクエストレスポンスDTO、ライバルレスポンス値クラス、カードレスポンス値クラス、サポートカードクラス、スキルレベル情報クラス </summary>
	[System.Serializable]
	public class ArenaEndRivalCardSubSkillLevelsResponseData
	{
		/// <summary> カードのスキルトリガによって発生するスキルレベル </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public int skill1;
		/// <summary> カードのスキルトリガによって発生するスキルレベル </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public int skill2;
		/// <summary> カードのスキルトリガによって発生するスキルレベル </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public int skill3;
	}

	/// <summary> 闘技場のバトル終了リクエストレスポンスDTO、ライバルレスポンス値クラス、カードレスポンス値クラス、メインカードクラス </summary>
	[System.Serializable]
	public class ArenaEndRivalCardMainResponseData
	{
		/// <summary> カードのユーザーカードID </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public string user_card_id;
		/// <summary> カードマスタのID </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public string card_id;
		/// <summary> カードの名前 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public string name;
		/// <summary> カードレベル </summary>
		[MsgPack.Serialization.MessagePackMember(3)]
		public int level;
		/// <summary> カードのレベルに基づく現在のフェイズ </summary>
		[MsgPack.Serialization.MessagePackMember(4)]
		public int phase;
		/// <summary> スキルレベル情報 </summary>
		[MsgPack.Serialization.MessagePackMember(5)]
		public global::Dalnomex.Api.ArenaEndRivalCardMainSkillLevelsResponseData skill_levels;
		/// <summary> カードステータス情報 </summary>
		[MsgPack.Serialization.MessagePackMember(6)]
		public global::Dalnomex.Api.ArenaEndRivalCardMainParameterResponseData parameter;
		/// <summary> 能力の加護分のカードステータス情報 </summary>
		[MsgPack.Serialization.MessagePackMember(7)]
		public global::Dalnomex.Api.ArenaEndRivalCardMainAbilityParameterResponseData ability_parameter;
		/// <summary> リソースIDリスト </summary>
		[MsgPack.Serialization.MessagePackMember(8)]
		public string[] resource_ids;
		/// <summary> ボイスの情報 </summary>
		[MsgPack.Serialization.MessagePackMember(9)]
		public global::Dalnomex.Api.ArenaEndRivalCardMainVoiceResponseData[] voice;
	}

	/// <summary> 闘技場のバトル終了リクエストレスポンスDTO、ライバルレスポンス値クラス、カードレスポンス値クラス、メインカードクラス、ボイスの情報クラス </summary>
	[System.Serializable]
	public class ArenaEndRivalCardMainVoiceResponseData
	{
		/// <summary> シーンの種類値 </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public global::GameEnum.BattleVoiceScene scene;
		/// <summary> 特定シーンで発話する可能性のあるボイスのリスト </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public global::Dalnomex.Api.ArenaEndRivalCardMainVoiceVoicesResponseData[] voices;
	}

	/// <summary> 闘技場のバトル終了リクエストレスポンスDTO、ライバルレスポンス値クラス、カードレスポンス値クラス、メインカードクラス、ボイスの情報クラス、特定シーンで発話する可能性のあるボイスのリストクラス </summary>
	[System.Serializable]
	public class ArenaEndRivalCardMainVoiceVoicesResponseData
	{
		/// <summary> 特定シーンで発話するボイスのタイプ値 </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public global::GameEnum.BattleVoiceType type;
		/// <summary> 特定シーンで発話するボイスのID </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public string voice_id;
	}

	/// <summary> 闘技場のバトル終了リクエストレスポンスDTO、ライバルレスポンス値クラス、カードレスポンス値クラス、メインカードクラス、能力の加護分のカードステータス情報クラス </summary>
	[System.Serializable]
	public class ArenaEndRivalCardMainAbilityParameterResponseData
	{
		/// <summary> HP </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public int health;
		/// <summary> 攻撃力 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public int attack;
		/// <summary> 防御力 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public int defense;
		/// <summary> 速度 </summary>
		[MsgPack.Serialization.MessagePackMember(3)]
		public int speed;
		/// <summary> クリティカル発動確率 </summary>
		[MsgPack.Serialization.MessagePackMember(4)]
		public int critical_rate;
		/// <summary> 回避率 </summary>
		[MsgPack.Serialization.MessagePackMember(5)]
		public int agility;
		/// <summary> 命中率 </summary>
		[MsgPack.Serialization.MessagePackMember(6)]
		public int accuracy;
	}

	/// <summary> 闘技場のバトル終了リクエストレスポンスDTO、ライバルレスポンス値クラス、カードレスポンス値クラス、メインカードクラス、カードステータス情報クラス </summary>
	[System.Serializable]
	public class ArenaEndRivalCardMainParameterResponseData
	{
		/// <summary> HP </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public int health;
		/// <summary> 攻撃力 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public int attack;
		/// <summary> 防御力 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public int defense;
		/// <summary> 速度 </summary>
		[MsgPack.Serialization.MessagePackMember(3)]
		public int speed;
		/// <summary> クリティカル発動確率 </summary>
		[MsgPack.Serialization.MessagePackMember(4)]
		public int critical_rate;
		/// <summary> 回避率 </summary>
		[MsgPack.Serialization.MessagePackMember(5)]
		public int agility;
		/// <summary> 命中率 </summary>
		[MsgPack.Serialization.MessagePackMember(6)]
		public int accuracy;
	}

	/// <summary> 闘技場のバトル終了リクエストレスポンスDTO、ライバルレスポンス値クラス、カードレスポンス値クラス、メインカードクラス、スキルレベル情報クラス </summary>
	[System.Serializable]
	public class ArenaEndRivalCardMainSkillLevelsResponseData
	{
		/// <summary> カードのスキルトリガによって発生するスキルレベル </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public int skill1;
		/// <summary> カードのスキルトリガによって発生するスキルレベル </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public int skill2;
		/// <summary> カードのスキルトリガによって発生するスキルレベル </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public int skill3;
	}

	/// <summary> 闘技場のバトル終了リクエストレスポンスDTO、キャラクターレスポンス値クラス </summary>
	[System.Serializable]
	public class ArenaEndCharacterResponseData
	{
		/// <summary> キャラクターのID </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public string character_id;
		/// <summary> キャラクターの絆情報 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public global::Dalnomex.Api.ArenaEndCharacterIntimacyResponseData intimacy;
	}

	/// <summary> 闘技場のバトル終了リクエストレスポンスDTO、キャラクターレスポンス値クラス、キャラクターの絆情報クラス </summary>
	[System.Serializable]
	public class ArenaEndCharacterIntimacyResponseData
	{
		/// <summary> 絆の経験値の変化前 </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public int before;
		/// <summary> 絆の経験値の変化後 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public int after;
		/// <summary> 絆レベルの変化前 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public int before_level;
		/// <summary> 絆レベルの変化後 </summary>
		[MsgPack.Serialization.MessagePackMember(3)]
		public int after_level;
	}

	/// <summary> 闘技場のバトル終了リクエストレスポンスDTO、カードレスポンス値クラス </summary>
	[System.Serializable]
	public class ArenaEndCardResponseData
	{
		/// <summary> ユーザーカードID </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public string user_card_id;
		/// <summary> カードの経験値情報 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public global::Dalnomex.Api.ArenaEndCardExpResponseData exp;
	}

	/// <summary> 闘技場のバトル終了リクエストレスポンスDTO、カードレスポンス値クラス、カードの経験値情報クラス </summary>
	[System.Serializable]
	public class ArenaEndCardExpResponseData
	{
		/// <summary> 変化前の経験値 </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public int before;
		/// <summary> 変化後の経験値 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public int after;
	}

	/// <summary> 闘技場のバトル終了リクエストレスポンスDTO、バトルユーザーレスポンス値クラス </summary>
	[System.Serializable]
	public class ArenaEndUserResponseData
	{
		/// <summary> ユーザーの経験値情報 </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public global::Dalnomex.Api.ArenaEndUserExpResponseData exp;
		/// <summary> 段位情報 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public global::Dalnomex.Api.ArenaEndUserGradeResponseData grade;
	}

	/// <summary> 闘技場のバトル終了リクエストレスポンスDTO、バトルユーザーレスポンス値クラス、段位情報クラス </summary>
	[System.Serializable]
	public class ArenaEndUserGradeResponseData
	{
		/// <summary> 変化前の段位情報 </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public global::Dalnomex.Api.ArenaEndUserGradeBeforeResponseData before;
		/// <summary> 変化後の段位情報 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public global::Dalnomex.Api.ArenaEndUserGradeAfterResponseData after;
	}

	/// <summary> 闘技場のバトル終了リクエストレスポンスDTO、バトルユーザーレスポンス値クラス、段位情報クラス、変化後の段位情報クラス </summary>
	[System.Serializable]
	public class ArenaEndUserGradeAfterResponseData
	{
		/// <summary> 段位ポイント </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public int point;
		/// <summary> 段位ID </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public string grade_id;
		/// <summary> 次の昇格のためのクリア回数情報 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public global::Dalnomex.Api.ArenaEndUserGradeAfterSubConditionResponseData sub_condition;
	}

	/// <summary> 闘技場のバトル終了リクエストレスポンスDTO、バトルユーザーレスポンス値クラス、段位情報クラス、変化後の段位情報クラス、次の昇格のためのクリア回数情報クラス </summary>
	[System.Serializable]
	public class ArenaEndUserGradeAfterSubConditionResponseData
	{
		/// <summary> 条件を達成したか </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public bool cleared;
		/// <summary> 条件のタイプ </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public string type;
		/// <summary> クリア回数 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public int current_streak;
	}

	/// <summary> 闘技場のバトル終了リクエストレスポンスDTO、バトルユーザーレスポンス値クラス、段位情報クラス、変化前の段位情報クラス </summary>
	[System.Serializable]
	public class ArenaEndUserGradeBeforeResponseData
	{
		/// <summary> 段位ポイント </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public int point;
		/// <summary> 段位ID </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public string grade_id;
		/// <summary> 次の昇格のためのクリア回数情報 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public global::Dalnomex.Api.ArenaEndUserGradeBeforeSubConditionResponseData sub_condition;
	}

	/// <summary> 闘技場のバトル終了リクエストレスポンスDTO、バトルユーザーレスポンス値クラス、段位情報クラス、変化前の段位情報クラス、次の昇格のためのクリア回数情報クラス </summary>
	[System.Serializable]
	public class ArenaEndUserGradeBeforeSubConditionResponseData
	{
		/// <summary> 条件を達成したか </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public bool cleared;
		/// <summary> 条件のタイプ </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public string type;
		/// <summary> クリア回数 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public int current_streak;
	}

	/// <summary> 闘技場のバトル終了リクエストレスポンスDTO、バトルユーザーレスポンス値クラス、ユーザーの経験値情報クラス </summary>
	[System.Serializable]
	public class ArenaEndUserExpResponseData
	{
		/// <summary> 経験値の変化前 </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public int before;
		/// <summary> 経験値の変化後 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public int after;
	}
}
