/*
 * Holds one ability's list state: the ability, the character holding it and its face icon, plus
 * flags for selected, disabled, deleted and weapon bonus that the display and real cell read. The
 * constructor looks up the character in master data to get the face icon id.
 */
using TalsaRa;
using Network;

namespace Home
{
	public class AbilityListVirtualCell : ListVirtualCellBase
	{
		public AbilityListVirtualCell(UserAbilityInfo info, string characterId = "")
		{
			this.abilityInfo = info;
			this.CharacterId = characterId;
			if (!string.IsNullOrEmpty(characterId))
			{
				CharacterInfo characterInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(characterId);
				// If the character is not in master data the icon id is empty, and the real cell
				// then hides the face icon.
				string faceIconId = (characterInfo != null) ? DalnomexResourceDefine.Image.GetCharacterIcon(characterInfo.assetId) : string.Empty;
				this.FaceIconId = faceIconId;
			}
		}

		public AbilityListVirtualCell.OverrayType DisabledOverrayType { get; set; }

		/// <summary>
		/// True when any non-empty character id was given, so null and the default empty string
		/// both mean the ability is not set.
		/// </summary>
		public bool IsSet
		{
			get
			{
				return !string.IsNullOrEmpty(this.CharacterId);
			}
		}

		public bool IsSelected { get; set; }

		public bool IsLevelMax
		{
			get
			{
				return this.abilityInfo.level == GameDefine.ABILITY_LV_MAX;
			}
		}

		public bool Disabled { get; set; }

		public string CharacterId { get; private set; }

		public string FaceIconId { get; private set; }

		public bool IsDelete { get; set; }

		public bool HasWeaponBonus { get; set; }

		public UserAbilityInfo abilityInfo;

		/// <summary>
		/// Chooses which overlay a disabled cell shows.
		/// </summary>
		public enum OverrayType
		{
			SIMPLE,
			LV_MAX
		}
	}
}
