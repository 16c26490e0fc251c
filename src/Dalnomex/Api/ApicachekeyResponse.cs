namespace Dalnomex.Api
{
	/// <summary> キーを取ってくるリクエストレスポンスDTO </summary>
	[System.Serializable]
	public class ApicachekeyGetResponseDto
	{
		/// <summary> キーの種類値 </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public global::GameEnum.ApiCacheKeyKeyType key_type;
		/// <summary> 商品カタログ取得リクエストで使うキー </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public string api_cache_key;
		/// <summary> 成功したか </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public bool success;
	}

	/// <summary> キーを削除するリクエストレスポンスDTO </summary>
	[System.Serializable]
	public class ApicachekeyRemoveResponseDto
	{
		/// <summary> 成功したか </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public bool success;
	}
}
