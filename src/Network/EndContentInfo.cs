/*
 * Wraps one end-content master record, passing its fields through and picking a representative
 * card ID from its rewards.
 */
namespace Network
{
	using Dalnomex.Api;
	using GameEnum;

	public class EndContentInfo
	{
		EcMasterResponseData data = null;

		/// <summary>
		/// EndContentInfo を生成する。
		/// </summary>
		/// <param name="data">指定した進化コンテンツ情報。</param>
		public EndContentInfo(EcMasterResponseData data)
		{
			this.data = data;
		}

		public string id { get { return this.data.ec_id; } }
		public string name { get { return this.data.name; } }
		public string characterId { get { return this.data.character_id; } }
		public int sequence { get { return this.data.sequence; } }
		public ConsumptionDto consumptions { get { return this.data.consumptions; } }
		public RewardDto rewards { get { return this.data.rewards; } }

		public string ecCardId
		{
			get
			{
				string ret = null;

				// Only the first card in the normal rewards is used; null is returned when
				// RewardHelper finds no normal card reward.
				if (RewardHelper.HasCardReward(this.rewards, RewardCategory.NORMAL))
				{
					ret = this.rewards.normal.card[0].card_id;
				}

				return ret;
			}
		}
	}
}
