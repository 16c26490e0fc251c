/*
 * Wraps the end-content top response, indexing its details by ec_id and supplying a default
 * end-content ID.
 */
namespace Network
{
	using System.Collections.Generic;

	using Dalnomex.Api;
	using GameEnum;

	public class EndContentTopInfo
	{
		private EcTopResponseDto dto = null;

		public EndContentTopInfo(EcTopResponseDto dto)
		{
			this.dto = dto;

			this.details = new Dictionary<string, EndContentTopDetailInfo>();
			if (dto.details != null)
			{
				foreach (var d in dto.details)
				{
					this.details.Add(d.ec_id, new EndContentTopDetailInfo(d));
				}
			}
		}

		public string defaultECId
		{
			get
			{
				// An empty or missing server value falls back to a fixed ID.
				if (string.IsNullOrEmpty(this.dto.default_ec_id))
				{
					return "miy";
				}

				return this.dto.default_ec_id;
			}
		}

		public Dictionary<string, EndContentTopDetailInfo> details { get; private set; }
	}
}
