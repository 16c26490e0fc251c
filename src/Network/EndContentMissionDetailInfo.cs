/*
 * Wraps a mission detail record, exposing its target IDs and a required value.
 */
namespace Network
{
	using UnityEngine;

	using Dalnomex.Api;
	using GameEnum;

	public class EndContentMissionDetailInfo
	{
		EcMissionDetailResponseData data = null;

		/// <summary>
		/// EndContentMissionDetailInfo を生成する。
		/// </summary>
		/// <param name="data">指定したミッション詳細。</param>
		public EndContentMissionDetailInfo(EcMissionDetailResponseData data)
		{
			this.data = data;
		}

		/// <summary>
		/// Clamped to at least 1, so a server value of 0 or below reads as 1.
		/// </summary>
		public int value { get { return Mathf.Max(1, this.data.value); } }
		public string targetId { get { return this.data.target_id; } }
		public string subTargetId { get { return this.data.sub_target_id; } }
	}
}
