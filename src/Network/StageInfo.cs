/*
 * Wraps a stage master record. The constructor builds the optional mode and converts the weapon
 * type and attribute integer lists into enum lists. Area, stamina cost and the advantage and
 * disadvantage lists are worked out when read, partly through the master data manager.
 */
using Dalnomex.Api;
using System.Collections.Generic;

namespace Network
{
    public class StageInfo
    {
        public StageInfo(StageMasterResponseData dto)
        {
            this.dto = dto;

            // mode stays null when the record has none, so hasNoSupportBonus and keyQuantity below
            // fall back to false and 0.
            if (dto.mode != null)
            {
                mode = new StageModeInfo(dto.mode);
            }

            // Both lists are created even when the record has no entries, so they are empty rather
            // than null.
            weaponTypes = new List<GameEnum.WeaponType>();
            if (dto.weapon_type != null)
            {
                foreach (int type in dto.weapon_type)
                {
                    weaponTypes.Add(type.Parse<GameEnum.WeaponType>());
                }
            }

            attributes = new List<GameEnum.Attribute>();
            if (dto.attribute != null)
            {
                foreach (int attr in dto.attribute)
                {
                    // Attributes are cast directly, so any integer is kept as is; weapon types
                    // above go through Parse instead.
                    attributes.Add((GameEnum.Attribute)attr);
                }
            }

            _consumptionStamina = dto.stamina;
        }

        private StageMasterResponseData dto { get; set; }

        public string areaId { get { return dto.area_id; } }

        private AreaInfo _area { get; set; }

        public AreaInfo area
        {
            get
            {
                // The area is looked up once and cached; if the lookup returns null, it is tried
                // again on the next read.
                if (_area == null)
                    _area = DalnomexDataManager.GetMaster().GetAreaInfo(areaId);
                return _area;
            }
        }

        public string stageId { get { return dto.stage_id; } }
        public GameEnum.StageQuestType questType { get { return dto.quest_type; } }
        public string name { get { return dto.name; } }

        public StageModeInfo mode { get; private set; }

        private int _consumptionStamina { get; set; }

        public int consumptionStamina
        {
            get
            {
                // Not cached: each read asks the master for this area's campaigns, and a single
                // STAMINA_HALF campaign is enough to halve the cost.
                var campaigns = DalnomexDataManager.GetMaster().GetCampaignInfo(areaId);
                int rate = 1;
                foreach (var campaign in campaigns)
                {
                    if (campaign.HasType(GameEnum.CampaignType.STAMINA_HALF))
                    {
                        rate = 2;
                        break;
                    }
                }

                // Integer division rounds down: a base cost of 15 becomes 7 under a half-stamina
                // campaign, and 0 stays 0.
                return _consumptionStamina / rate;
            }
        }

        public RewardDto firstTimeRewards { get { return dto.first_time_rewards; } }

        public ConditionDto conditions { get { return dto.conditions; } }

        public string background { get { return dto.background; } }

        public int sequence { get { return dto.sequence; } }

        public string subTitle { get { return dto.sub_title; } }

        public GameEnum.Difficulty difficulty { get { return dto.difficulty; } }

        public bool hasNoSupportBonus
        {
            get { return mode != null && mode.hasNoSupportBonus; }
        }

        public List<GameEnum.Attribute> attributes { get; private set; }
        private List<GameEnum.Attribute> _advantageAttributes { get; set; }

        public List<GameEnum.Attribute> advantageAttributes
        {
            get
            {
				// Built once on first read, so later changes to the attributes list are not
				// reflected. Each attribute is passed to GetAttributeByCompatibility with GOOD;
				// attributes with no result are skipped, and repeated results are not merged.
				if (_advantageAttributes == null)
				{
					_advantageAttributes = new List<GameEnum.Attribute>();

					if (attributes != null && attributes.Count > 0)
					{
						for (int i = 0; i < attributes.Count; i++)
						{
							GameEnum.Attribute? attribute = GameDefine.GetAttributeByCompatibility(attributes[i],
								GameEnum.Compatibility.GOOD, true);
							if (attribute.HasValue)
							{
								_advantageAttributes.Add(attribute.Value);
							}
						}
					}
				}

				return _advantageAttributes;
            }
        }

        private List<GameEnum.Attribute> _disadvantageAttributes { get; set; }

        public List<GameEnum.Attribute> disadvantageAttributes
        {
            get
            {
				if (_disadvantageAttributes == null)
				{
					_disadvantageAttributes = new List<GameEnum.Attribute>();

					if (attributes != null && attributes.Count > 0)
					{
						for (int i = 0; i < attributes.Count; i++)
						{
							GameEnum.Attribute? attribute = GameDefine.GetAttributeByCompatibility(attributes[i],
								GameEnum.Compatibility.BAD, true);
							// Same caching and lookup as advantageAttributes but with BAD, and
							// BLACK and WHITE are left out even when returned.
							if (attribute.HasValue && attribute.Value != GameEnum.Attribute.BLACK && attribute.Value != GameEnum.Attribute.WHITE)
							{
								_disadvantageAttributes.Add(attribute.Value);
							}
						}
					}
				}

				return _disadvantageAttributes;
            }
        }

        public List<GameEnum.WeaponType> weaponTypes { get; private set; }

        public int keyQuantity
        {
            get { return mode != null ? mode.keyQuantity : 0; }
        }
    }
}
