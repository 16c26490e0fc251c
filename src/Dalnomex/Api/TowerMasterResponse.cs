using UnityEngine;

namespace Dalnomex.Api
{
	/// <summary> 極限個室（タワー）情報マスターデータレスポンスDTO </summary>
	[System.Serializable]
	public class TowerMasterResponseDto : ResponseMasterDtoBase
	{
		/// <summary> レスポンスデータ </summary>
		public TowerMasterResponseData[] data;
	}

	/// <summary> 極限個室（タワー）情報マスターデータレスポンスデータ </summary>
	[System.Serializable]
	public class TowerMasterResponseData : UnityEngine.ISerializationCallbackReceiver
	{
		/// <summary> タワーのID </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public string tower_id;
		/// <summary> タワーの期間情報 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public global::Dalnomex.Api.TowerTermResponseData term;
		/// <summary> エリアID </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public string area_id;
		/// <summary> 闘技場の閾値・報酬エリア表示のタイプ値 </summary>
		[MsgPack.Serialization.MessagePackMember(3)]
		public global::GameEnum.TowerThresholdType threshold_type;
		/// <summary> 報酬情報一覧 </summary>
		[MsgPack.Serialization.MessagePackMember(4)]
		public global::Dalnomex.Api.TowerRankRewardResponseData[] rank_reward;
		/// <summary> ヘルプパス </summary>
		[MsgPack.Serialization.MessagePackMember(5)]
		public string help_path;
		/// <summary> 遊び方情報一覧 </summary>
		[MsgPack.Serialization.MessagePackMember(6)]
		public global::Dalnomex.Api.TowerHowToPlayListResponseData[] how_to_play_list;
		/// <summary> タブ情報一覧 </summary>
		[MsgPack.Serialization.MessagePackMember(7)]
		public global::Dalnomex.Api.TowerDisplayTabListResponseData[] display_tab_list;
		/// <summary> ロビー画面情報の表示タイプ値 </summary>
		[MsgPack.Serialization.MessagePackMember(8)]
		public global::GameEnum.TowerDisplayType display_type;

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
			// Unity's serializer never leaves an array field null: a missing list comes back as an
			// empty array. Turning an empty rank_reward into null here means callers only have to
			// test for null to know the master carried no reward tiers. Any code that reads Length
			// without a null check will throw after this step.
			if (this.rank_reward != null && this.rank_reward.Length == 0){
				this.rank_reward = null;
			}
			// The same rule applies to how_to_play_list. An empty array becomes null, so "no
			// how-to-play pages" has a single representation. A populated array is left untouched,
			// including any null elements it may hold.
			if (this.how_to_play_list != null && this.how_to_play_list.Length == 0){
				this.how_to_play_list = null;
			}
			// display_tab_list is normalised the same way. Each field is checked on its own, so
			// one list can end up null while the others keep their entries. An array with one
			// element stays as it is, since only Length == 0 is cleared.
			if (this.display_tab_list != null && this.display_tab_list.Length == 0){
				this.display_tab_list = null;
			}
		}
	}

	/// <summary> 極限個室（タワー）情報マスターデータレスポンスデータ、タブ情報クラス </summary>
	[System.Serializable]
	public class TowerDisplayTabListResponseData
	{
		/// <summary> タブ名 </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public string name;
		/// <summary> 上限値 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public int upper_limit;
		/// <summary> 下限値 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public int lower_limit;
	}

	/// <summary> 極限個室（タワー）情報マスターデータレスポンスデータ、how to play情報クラス </summary>
	[System.Serializable]
	public class TowerHowToPlayListResponseData
	{
		/// <summary> リソースID </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public string resource_id;
		/// <summary> サブタイトル </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public string sub_title;
	}

	/// <summary> 極限個室（タワー）情報マスターデータレスポンスデータ、報酬情報クラス </summary>
	[System.Serializable]
	public class TowerRankRewardResponseData
	{
		/// <summary> 順位 </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public string name;
		/// <summary> 報酬情報 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public global::Dalnomex.Api.RewardDto rewards;
		/// <summary> 報酬の閾値情報 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public global::Dalnomex.Api.TowerRankRewardThresholdResponseData threshold;
		/// <summary> 閾値表記が単体か範囲か切り替えフラグ単体の場合はupper,lowerどちらも同じ値が保持されている。単体の場合はtrue </summary>
		[MsgPack.Serialization.MessagePackMember(3)]
		public bool is_round_number;
	}

	/// <summary> 極限個室（タワー）情報マスターデータレスポンスデータ、報酬情報クラス, 閾値クラス </summary>
	[System.Serializable]
	public class TowerRankRewardThresholdResponseData
	{
		/// <summary> 閾値上限 </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public int upper_limit;
		/// <summary> 閾値下限 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public int lower_limit;
	}

	/// <summary> 極限個室（タワー）情報マスターデータレスポンスデータ、期間情報クラス </summary>
	[System.Serializable]
	public class TowerTermResponseData
	{
		/// <summary> 開催期間(開始) </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public ulong start;
		/// <summary> 開催期間(終了) </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public ulong end;
		/// <summary> 開催期間(終了後のクローズタイム) </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public ulong close;
	}
}
