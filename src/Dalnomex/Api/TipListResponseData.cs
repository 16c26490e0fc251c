namespace Dalnomex.Api
{
	/// <summary> チップ情報リストレスポンスデータ </summary>
	[System.Serializable]
	public class TipListResponseData
	{
		/// <summary> チップID </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public string tip_id;
		/// <summary> チップ種別値 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public global::GameEnum.TipType tip_type;
		/// <summary> タイトル </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public string title;
		/// <summary> 説明文 </summary>
		[MsgPack.Serialization.MessagePackMember(3)]
		public string description;
		/// <summary> 前提条件 </summary>
		[MsgPack.Serialization.MessagePackMember(4)]
		public global::Dalnomex.Api.ConditionDto conditions;
		/// <summary> 画像ID </summary>
		[MsgPack.Serialization.MessagePackMember(5)]
		public string asset_id;
	}
}
