/*
 * Wraps one end content's progress record, indexes its stages by ec_stage_id and counts how many
 * of them are cleared.
 */
namespace Network
{
	using System.Collections.Generic;

	using Dalnomex.Api;
	using GameEnum;

	public class EndContentProgressTopInfo
	{
		EcProgressEcsResponseData data = null;

		/// <summary>
		/// EndContentProgressTopInfo を生成する。
		/// </summary>
		/// <param name="data">指定した進化コンテンツ進捗状況（TOP）。</param>
		public EndContentProgressTopInfo(EcProgressEcsResponseData data)
		{
			this.data = data;

			// The dictionary is always created, so stages is empty rather than null when none are
			// sent; duplicate stage IDs make Add throw.
			this.stages = new Dictionary<string, EndContentProgressStageInfo>();
			if (data.stages != null)
			{
				foreach (var s in data.stages)
				{
					this.stages.Add(s.ec_stage_id, new EndContentProgressStageInfo(s));
				}
			}
		}

		public string ecId { get { return this.data.ec_id; } }
		public bool unlock { get { return this.data.unlock; } }
		public Dictionary<string, EndContentProgressStageInfo> stages { get; private set; }
		public int completeCount
		{
			get
			{
				var ret = 0;

				// For three stages with two cleared this returns 2; with no stages it returns 0.
				foreach (var i in this.stages.Values)
				{
					if (i.isCleared)
					{
						ret++;
					}
				}

				return ret;
			}
		}
	}
}
