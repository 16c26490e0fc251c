/*
 * Exposes one recommended card of a gacha series. Each stat is read from dto.parameter on every
 * access rather than stored, so the wrapped record and its parameter block must stay non-null.
 */
using Dalnomex.Api;

namespace Network
{
	public class GachaRecommendInfo
	{
		private GachaSeriesRecommendsResponseData dto { get; set; }

		public string cardId => dto.card_id;

		public string voiceId => dto.voice_id;

		public int health => dto.parameter.health;

		public int attack => dto.parameter.attack;

		public int defense => dto.parameter.defense;

		public int speed => dto.parameter.speed;

		public int criticalRate => dto.parameter.critical_rate;

		public int agility => dto.parameter.agility;

		public int accuracy => dto.parameter.accuracy;

		public GachaRecommendInfo(GachaSeriesRecommendsResponseData dto)
		{
			this.dto = dto;
		}
	}
}
