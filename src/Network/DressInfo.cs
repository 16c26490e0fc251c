/*
 * Wraps a dress master record and exposes its fields. It turns the raw reaction type into the one
 * used for voice playback by checking the matching card's rarity through the master data.
 */
namespace Network
{
	using Dalnomex.Api;
	using GameEnum;

	public class DressInfo
	{
		public DressInfo(DressMasterResponseData dto)
		{
			this.dto = dto;
		}

		public DressMasterResponseData dto { get; private set; }

		/// <summary>
		/// 衣装ID
		/// </summary>
		public string dressId { get { return this.dto.dress_id; } }

		/// <summary>
		/// 衣装名
		/// </summary>
		public string name { get { return this.dto.name; } }

		/// <summary>
		/// キャラクターID
		/// </summary>
		public string characterId { get { return this.dto.character_id; } }

		/// <summary>
		/// 衣装種類
		/// </summary>
		public DressType type { get { return this.dto.type; } }

		/// <summary>
		/// リアクション時のボイス再生方法の種類
		/// </summary>
		public DressReactionType reactionType
		{
			get
			{
				// A SPECIAL reaction becomes LOVE only when the card looked up with this dress ID
				// has rarity 4; any other rarity falls back to LIKE, so SPECIAL never leaves this
				// getter.
				if (this.dto.reaction_type == DressReactionType.SPECIAL)
				{
					// SPボイスが再生できるようになるのはLoveレアリティカード以上です。
					if(DalnomexDataManager.GetMaster().GetCardInfo(dressId).rarity == 4)
					{
						return DressReactionType.LOVE;
					}
					else
					{
						return DressReactionType.LIKE;
					}
				}

				return this.dto.reaction_type;
			}
		}

		/// <summary>
		/// ConditionObjectで扱うリソースID
		/// </summary>
		public string resourceId { get { return this.dto.resource_id; } }

		/// <summary>
		/// ConditionObjectで扱うリソースサムネイルID
		/// </summary>
		public string resourceIconId { get { return this.dto.resource_icon_id; } }

		/// <summary>
		/// SPボイス再生状態
		/// </summary>
		public bool isSPVoice
		{
			get
			{
				// Reads the raw type, so it stays true for SPECIAL even though reactionType
				// reports LOVE or LIKE instead.
				if (this.dto.reaction_type == DressReactionType.SPECIAL)
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// 耳非表示
		/// </summary>
		public bool hideEar
		{
			get
			{
				// A missing hide_parts means neither part is hidden; hideTail follows the same
				// rule.
				if (this.dto.hide_parts == null)
				{
					return false;
				}

				return this.dto.hide_parts.ear;
			}
		}

		/// <summary>
		/// 尻尾非表示
		/// </summary>
		public bool hideTail
		{
			get
			{
				if (this.dto.hide_parts == null)
				{
					return false;
				}

				return this.dto.hide_parts.tail;
			}
		}

		/// <summary>
		/// リアクションボイスID
		/// </summary>
		public string reactionVoiceId
		{
			get
			{
				return this.dto.reaction_voice_id;
			}
		}
	}
}
