using UnityEngine;

namespace Dalnomex.Api
{
	/// <summary> VRカラオケマスタ取得リクエストで取得する対象レスポンスDTO </summary>
	[System.Serializable]
	public class VrKaraokeMasterResponseDto : ResponseMasterDtoBase
	{
		/// <summary> レスポンスデータ </summary>
		public VrKaraokeMasterResponseData[] data;
	}

	/// <summary> VRカラオケマスタ取得リクエストで取得する対象レスポンスデータ </summary>
	[System.Serializable]
	public class VrKaraokeMasterResponseData : UnityEngine.ISerializationCallbackReceiver
	{
		/// <summary> VRカラオケのID </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public string vr_karaoke_id;
		/// <summary> 曲名 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public string song_title;
		/// <summary> 曲の長さ。無料開放時に使用する。 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public global::Dalnomex.Api.VrKaraokeSongLengthResponseData song_length;
		/// <summary> 曲の詳細 </summary>
		[MsgPack.Serialization.MessagePackMember(3)]
		public string song_detail;
		/// <summary> 説明文 </summary>
		[MsgPack.Serialization.MessagePackMember(4)]
		public string description;
		/// <summary> ジャケットの画像ID </summary>
		[MsgPack.Serialization.MessagePackMember(5)]
		public string jacket_resource_id;
		/// <summary> 楽曲リソース </summary>
		[MsgPack.Serialization.MessagePackMember(6)]
		public string bgm;
		/// <summary> キャラクターID配列 </summary>
		[MsgPack.Serialization.MessagePackMember(7)]
		public string[] charcter_ids;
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
			// charcter_ids is spelled this way in the field itself. Renaming it would change the
			// name Unity matches on when deserialising. After Unity restores the entry, an empty
			// array is replaced with null, so a song with no character IDs shows up as null rather
			// than as a zero-length list. Callers must null-check it before looping.
			if (this.charcter_ids != null && this.charcter_ids.Length == 0){
				this.charcter_ids = null;
			}
		}
	}

	/// <summary> VRカラオケマスタ取得リクエストで取得する対象レスポンスデータ、曲の長さ情報 </summary>
	[System.Serializable]
	public class VrKaraokeSongLengthResponseData
	{
		/// <summary> 曲の長さ（分） </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public int minutes;
		/// <summary> 曲の長さ（秒） </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public int seconds;
	}
}
