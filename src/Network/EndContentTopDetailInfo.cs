/*
 * Wraps one end content's top-detail record, holding an optional evolution target and its stages
 * indexed by ec_stage_id. Each read of ec resolves the matching master record through the master
 * data.
 */
namespace Network
{
	using System.Collections.Generic;

	using Dalnomex.Api;
	using GameEnum;

	public class EndContentTopDetailInfo
	{
		private EcTopDetailsResponseData data = null;

		/// <summary>
		/// EndContentTopDetailInfo を生成する。
		/// </summary>
		/// <param name="data">指定した進化コンテンツ情報（TOP詳細）。</param>
		public EndContentTopDetailInfo(EcTopDetailsResponseData data)
		{
			this.data = data;

			// evolution stays null unless a card ID is present, so callers must check it before
			// use.
			if (data.evolution != null && !string.IsNullOrEmpty(data.evolution.card_id))
			{
				this.evolution = new EndContentTopDetailEvolutionInfo(data.evolution);
			}

			this.stages = new Dictionary<string, EndContentTopDetailStageInfo>();
			if (data.stages != null)
			{
				foreach (var s in data.stages)
				{
					this.stages.Add(s.ec_stage_id, new EndContentTopDetailStageInfo(s));
				}
			}
		}

		public string id { get { return this.data.ec_id; } }
		public EndContentInfo ec { get { return DalnomexDataManager.GetMaster().GetEndContentInfo(this.id); } }
		public bool unlock { get { return this.data.unlock; } }
		public EndContentTopDetailEvolutionInfo evolution { get; private set; }
		public Dictionary<string, EndContentTopDetailStageInfo> stages { get; private set; }
	}
}
