namespace Dalnomex.Api
{
	/// <summary> 闘技場情報を取得するリクエストレスポンスDTO </summary>
	[System.Serializable]
	public class ArenaGetInfoResponseDto
	{
		/// <summary> ガチャの引いた数 </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public int gacha_draw_count;
		/// <summary> 現在の段位ID </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public string grade_id;
		/// <summary> １つ昇格した先の段位ID </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public string next_grade_id;
		/// <summary> 闘技場で使われるトークン </summary>
		[MsgPack.Serialization.MessagePackMember(3)]
		public string arena_token;
		/// <summary> 現在のポイント </summary>
		[MsgPack.Serialization.MessagePackMember(4)]
		public int point;
		/// <summary> 勝利数 </summary>
		[MsgPack.Serialization.MessagePackMember(5)]
		public int win;
		/// <summary> 敗北数 </summary>
		[MsgPack.Serialization.MessagePackMember(6)]
		public int lose;
		/// <summary> 引き分け数 </summary>
		[MsgPack.Serialization.MessagePackMember(7)]
		public int draw;
		/// <summary> バナーリスト </summary>
		[MsgPack.Serialization.MessagePackMember(8)]
		public global::Dalnomex.Api.ArenaGetInfoBannerListResponseData[] banner_list;
		/// <summary> 昇格サブ条件 </summary>
		[MsgPack.Serialization.MessagePackMember(9)]
		public global::Dalnomex.Api.ArenaGetInfoSubConditionResponseData sub_condition;
	}

	/// <summary> 闘技場情報を取得するリクエストレスポンスDTO、昇格サブ条件クラス </summary>
	[System.Serializable]
	public class ArenaGetInfoSubConditionResponseData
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

	/// <summary> 闘技場情報を取得するリクエストレスポンスDTO、バナーリストクラス </summary>
	[System.Serializable]
	public class ArenaGetInfoBannerListResponseData
	{
		/// <summary> バナーID </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public string banner_id;
		/// <summary> バナーの画像パス </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public string image_path;
	}
}
