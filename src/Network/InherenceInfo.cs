/*
 * Wraps inherence master data and its detail entry. Name, description and probability are read
 * from the stored response, while the detail's type is converted to an attach-effect enum at
 * construction.
 */
using UnityEngine;

namespace Network
{
	public class InherenceInfo
	{
		public InherenceInfo (Dalnomex.Api.InherenceMasterResponseData dto)
		{
			this.dto = dto;

			detail = new InherenceDetailInfo (dto.detail);
		}

		private Dalnomex.Api.InherenceMasterResponseData dto { get; set; }

		public string id {
			get { return dto.inherence_id; }
		}
		public string name {
			get { return dto.name; }
		}
		public string description {
			get { return dto.description; }
		}
		public int probability {
			get { return dto.probability; }
		}
		public InherenceDetailInfo detail { get; private set; }
	}

	public class InherenceDetailInfo
	{
		public InherenceDetailInfo (Dalnomex.Api.InherenceDetailResponseData dto)
		{
			this.dto = dto;

			// The enum is parsed from the string form of inherence_type, so the two types are
			// matched by member name.
			type = GameEnumExtend.Parse<Game.AttachEffect.AttachEffectType> (dto.inherence_type.ToString ());
		}

		private Dalnomex.Api.InherenceDetailResponseData dto { get; set; }

		public int value {
			get { return dto.value; }
		}
		public Game.AttachEffect.AttachEffectType type { get; private set; }
	}
}
