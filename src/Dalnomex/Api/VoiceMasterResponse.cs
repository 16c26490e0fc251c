using UnityEngine;

namespace Dalnomex.Api
{
	/// <summary> ボイスマスターデータ取得リクエストで取得する対象レスポンスDTO </summary>
	[System.Serializable]
	public class VoiceMasterResponseDto : ResponseMasterDtoBase
	{
		/// <summary> レスポンスデータ </summary>
		public VoiceMasterResponseData[] data;
	}

	/// <summary> ボイスマスターデータ取得リクエストで取得する対象レスポンスデータ </summary>
	[System.Serializable]
	public class VoiceMasterResponseData : UnityEngine.ISerializationCallbackReceiver
	{
		/// <summary> ボイスのID </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public string voice_id;
		/// <summary> キャラクターのID </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public string character_id;
		/// <summary> 優先度 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public int priority;
		/// <summary> テキスト </summary>
		[MsgPack.Serialization.MessagePackMember(3)]
		public string text;
		/// <summary> 内部用説明 </summary>
		[MsgPack.Serialization.MessagePackMember(4)]
		public string description;
		/// <summary> カテゴリ値 </summary>
		[MsgPack.Serialization.MessagePackMember(5)]
		public global::GameEnum.VoiceCategory category;
		/// <summary> シチュエーション情報 </summary>
		[MsgPack.Serialization.MessagePackMember(6)]
		public global::Dalnomex.Api.VoiceSituationsResponseData[] situations;
		/// <summary> 報酬ボイスか </summary>
		[MsgPack.Serialization.MessagePackMember(7)]
		public bool is_reward;
		/// <summary> 前提条件 </summary>
		[MsgPack.Serialization.MessagePackMember(8)]
		public global::Dalnomex.Api.ConditionDto conditions;

		/// <summary>
		/// 構築前に実行される処理.
		/// </summary>
		public void OnBeforeSerialize()
		{
		}

		/// <summary>
		/// 復元後に実行される処理.
		/// </summary>
		public void OnAfterDeserialize()
		{
			// An empty situations array is set to null once Unity has deserialised this voice
			// entry, because Unity would otherwise hand back an empty array rather than null. Code
			// that walks situations must treat null as meaning no situations. A non-empty array
			// passes through as received, with no check on its elements.
			if (this.situations != null && this.situations.Length == 0){
				this.situations = null;
			}
		}
	}
}
