/*
 * Wraps the evolution target of an end content's top detail, exposing only the card ID it names.
 */
namespace Network
{
	using Dalnomex.Api;
	using GameEnum;

	public class EndContentTopDetailEvolutionInfo
	{
		private EcTopDetailsEvolutionResponseData data = null;

		/// <summary>
		/// EndContentTopDetailEvolutionInfo を生成する。
		/// </summary>
		/// <param name="data">指定した進化可能先情報。</param>
		public EndContentTopDetailEvolutionInfo(EcTopDetailsEvolutionResponseData data)
		{
			this.data = data;
		}

		public string cardId { get { return this.data.card_id; } }
	}
}
