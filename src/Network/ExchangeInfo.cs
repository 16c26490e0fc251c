/*
 * Wraps an exchange master record together with its detail, term and item entries, and separately
 * wraps a material master record. The constructor always supplies a detail, substituting defaults
 * when the server omits one, and collects the items into a read-only list.
 */
namespace Network
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;

	using Dalnomex.Api;
	using GameEnum;

	public class ExchangeInfo
	{
		public ExchangeInfo(ExchangeMasterResponseData data)
		{
			this.data = data;

			if (data.detail != null)
			{
				this.detail = new ExchangeDetailInfo(data.detail);
			}
			else
			{
				// A missing detail becomes a LUNA exchange with a 0 to 0 term that is not hidden,
				// so detail and term are never null.
				this.detail = new ExchangeDetailInfo();
			}

			var tmpExchangeItems = new List<ExchangeItemsInfo>();
			if (data.exchange_items != null)
			{
				foreach(var e in data.exchange_items)
				{
					tmpExchangeItems.Add(new ExchangeItemsInfo(e));
				}
			}

			// Read-only view, empty when the server sends no items.
			this.exchangeItems = tmpExchangeItems.AsReadOnly();
		}

		private ExchangeMasterResponseData    data  { get; set; }
		public string                         exchangeId { get { return this.data.exchange_id; } }
		public ExchangeDetailInfo             detail { get; private set; }
		public string                         background { get { return this.data.background; } }
		public int                            sequence { get { return this.data.sequence; } }
		public ReadOnlyCollection<ExchangeItemsInfo> exchangeItems { get; private set; }
	}


	public class ExchangeDetailInfo
	{
		public ExchangeDetailInfo()
		{
			this.exchangeType = ExchangeType.LUNA;
			this.term         = new ExchangeTermInfo();
			this.isHidden     = false;
		}

		public ExchangeDetailInfo(ExchangeDetailResponseData data)
		{
			this.exchangeType = data.exchange_type;
			this.term         = new ExchangeTermInfo(data.term);
			this.isHidden     = data.is_hidden;
		}

		public ExchangeType     exchangeType { get; private set; }
		public ExchangeTermInfo term         { get; private set; }
		public bool             isHidden     { get; private set; }
	}

	public class ExchangeTermInfo
	{
		/// <summary>
		/// Both times default to 0 when no term record is available.
		/// </summary>
		public ExchangeTermInfo()
		{
			this.start = 0;
			this.end   = 0;
		}

		public ExchangeTermInfo(ExchangeDetailTermResponseData data)
		{
			this.start = data.start;
			this.end   = data.end;
		}

		public UInt64 start { get; private set; }
		public UInt64 end   { get; private set; }
	}

	public class ExchangeItemsInfo
	{
		public ExchangeItemsInfo(ExchangeExchangeItemsResponseData data)
		{
			this.data = data;
		}

		private ExchangeExchangeItemsResponseData data { get; set; }

		/// <summary>
		/// Each property reads the held item record on access; reward and consumptions are the
		/// server objects as sent.
		/// </summary>
		public string         exchangeItemId { get { return this.data.exchange_item_id; } }
		public int            stock          { get { return this.data.stock; } }
		public RewardDto      reward         { get { return this.data.reward; } }
		public ConsumptionDto consumptions   { get { return this.data.consumptions; } }
	}

	/// <summary>
	/// Wraps a material master record, exposing its ID, name and description.
	/// </summary>
	public class ExchangeMaterialInfo
	{
		public ExchangeMaterialInfo(ExchangeMaterialMasterResponseData data)
		{
			this.data = data;
		}

		private ExchangeMaterialMasterResponseData data { get; set; }

		public string exchangeMaterialId { get { return this.data.exchange_material_id; } }
		public string name               { get { return this.data.name; } }
		public string description        { get { return this.data.description; } }
	}
}
