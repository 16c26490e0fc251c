/*
 * Wraps one voice master record. Scalar fields are read straight through from the response, while
 * its situation entries are turned into VoiceSituationInfo objects once, in the constructor.
 * Situation lookups and the localized category title are then computed from that list and the
 * category on each call.
 */
using System.Collections.Generic;


namespace Network
{
	/// <summary>
	/// Master data for one voice line; situations is never null.
	/// </summary>
	public class VoiceInfo
	{
		public VoiceInfo( Dalnomex.Api.VoiceMasterResponseData dto )
		{
			this.dto = dto;
			situations = new List<VoiceSituationInfo>();
			// A missing situations array just leaves the list empty, which lets HasVoiceSituation
			// call Exists without a null check.
			if ( dto.situations != null ) {
				foreach ( var data in dto.situations ) {
					situations.Add( new VoiceSituationInfo( data ) );
				}
			}
			// Conditions are kept as the response's own object rather than wrapped.
			conditions = dto.conditions;
		}

		Dalnomex.Api.VoiceMasterResponseData dto { get; set; }

		public string voiceId
		{
			get { return dto.voice_id; }
		}

		public string characterId
		{
			get { return dto.character_id; }
		}

		public int priority
		{
			get { return dto.priority; }
		}

		public string text
		{
			get { return dto.text; }
		}

		public string description
		{
			get { return dto.description; }
		}

		public bool isReward
		{
			get { return dto.is_reward; }
		}

		public GameEnum.VoiceCategory category
		{
			get { return dto.category; }
		}

		public List<VoiceSituationInfo> situations { get; private set; }

		public Dalnomex.Api.ConditionDto conditions { get; private set; }

		/// <summary>
		/// True when any situation entry matches the given type.
		/// </summary>
		public bool HasVoiceSituation( GameEnum.VoiceSituationType situation )
		{
			// Exists stops at the first match, and an empty list always gives false.
			return situations.Exists( ( element ) =>
				situation == element.situation );
		}

		/// <summary>
		/// Localized title for the category; unknown categories give an empty string.
		/// </summary>
		public string GetCategoryTitle()
		{
			switch ( category ) {
				case GameEnum.VoiceCategory.BATTLE:
					return Localize.Get( "charatop.intimacy_voice.battle" );
				case GameEnum.VoiceCategory.CHAT:
					return Localize.Get( "charatop.intimacy_voice.chat" );
				case GameEnum.VoiceCategory.GREETING:
					return Localize.Get( "charatop.intimacy_voice.greeting" );
				case GameEnum.VoiceCategory.REACTION:
					return Localize.Get( "charatop.intimacy_voice.reaction" );
				default:
					return string.Empty;
			}
		}
	}
}
