using UnityEngine;

namespace Dalnomex.Api
{
	/// <summary> トレーニング・モーションマスターデータ取得リクエストで取得する対象レスポンスDTO </summary>
	[System.Serializable]
	public class TrainingMotionMasterResponseDto : ResponseMasterDtoBase
	{
		/// <summary> レスポンスデータ </summary>
		public TrainingMotionMasterResponseData[] data;
	}

	/// <summary> トレーニング・モーションマスターデータ取得リクエストで取得する対象レスポンスデータ </summary>
	[System.Serializable]
	public class TrainingMotionMasterResponseData : UnityEngine.ISerializationCallbackReceiver
	{
		/// <summary> キャラクターのID </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public string character_id;
		/// <summary> トレーニングID </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public string training_id;
		/// <summary> モーションID </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public string training_motion_id;
		/// <summary> ボイスID配列 </summary>
		[MsgPack.Serialization.MessagePackMember(3)]
		public string[] voices;
		/// <summary> 前提条件 </summary>
		[MsgPack.Serialization.MessagePackMember(4)]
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
			// After Unity restores this object, an empty voices array is replaced with null, so a
			// motion with no voice IDs looks the same as one whose voices were never sent. Readers
			// must null-check voices before indexing or taking Length. An array holding only empty
			// strings still counts as non-empty and is kept.
			if (this.voices != null && this.voices.Length == 0){
				this.voices = null;
			}
		}
	}
}
