/*
 * Wraps one tip entry from the tip list response, exposing its fields read-only and checking its
 * display conditions through DalnomexConditionUtility.
 */
using UnityEngine;
using Dalnomex.Api;
using TalsaRa;

namespace Network {
	public class TipInfo {
		public TipInfo(TipListResponseData data)
		{
			this.data = data;
		}
		private TipListResponseData data {
			get;
			set;
		}

		public string id {
			get {
				return data.tip_id;
			}
		}

		public GameEnum.TipType type {
			get {
				return data.tip_type;
			}
		}

		public string title {
			get {
				return data.title;
			}
		}

		public string description {
			get {
				return data.description;
			}
		}
		public string assetId
		{
			get
			{
				return data.asset_id;
			}
		}
		public ConditionDto conditions
		{
			get
			{
				return data.conditions;
			}
		}

		public bool CheckCondition()
		{
			// Evaluates the stored conditions on every call; the result is not kept.
			return DalnomexConditionUtility.CheckCondition(conditions);
		}
	}
}
