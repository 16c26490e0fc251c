/*
 * Indexes the player's end-content progress by ec_id, building one top-level progress wrapper per
 * entry.
 */
namespace Network
{
	using System.Collections.Generic;

	using Dalnomex.Api;
	using GameEnum;

	public class EndContentProgressInfo
	{
		public EndContentProgressInfo(EcProgressResponseDto dto)
		{
			this.tops = new Dictionary<string, EndContentProgressTopInfo>();

			// API 側が NULL を返すことがあるので回避
			if (dto == null || dto.ecs == null)
			{
				return;
			}

			foreach (var i in dto.ecs)
			{
				// Dictionary.Add throws if two entries share an ec_id.
				this.tops.Add(i.ec_id, new EndContentProgressTopInfo(i));
			}
		}

		public Dictionary<string, EndContentProgressTopInfo> tops { get; private set; }
	}
}
