/*
 * Wraps a ticker master record, parsing its type into a TickerType and copying its conditions at
 * construction, while the id and text read through to the record.
 */
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	public class TickerInfo
	{

		public TickerInfo (TickerMasterResponseData dto)
		{
			this.dto = dto;
			type = dto.type.Parse<GameEnum.TickerType> ();
			conditions = dto.conditions;
		}

		public TickerMasterResponseData dto { get; private set; }

		//several properties in dto
		public string tickerId { get { return dto.ticker_id; } }
		public string text { get { return dto.text; } }

		public ConditionDto conditions { get; private set; }

		public GameEnum.TickerType type { get; private set; }
	}
}
