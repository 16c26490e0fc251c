/*
 * Mutable description of one reward. It starts as type NONE and is filled by a SetReward* method,
 * each of which sets category, type and only the fields that type uses. Equals compares the
 * identity-relevant fields, and UpdatePriority assigns sort keys from a type order supplied by the
 * caller. detailInfo builds the display strings from whatever state exists when it is first read.
 */
namespace Network
{
	public class RewardInfo
	{
		public RewardInfo()
		{
            // Until a setter runs, type is NONE, which RewardDetailInfo shows as an empty name and
            // text.
            type = GameEnum.RewardType.NONE;
        }

		/// <summary>
		/// 報酬カテゴリ
		/// </summary>
		public GameEnum.RewardCategory category
		{
			get;
			private set;
		}

		/// <summary>
		/// 報酬タイプ
		/// </summary>
		public GameEnum.RewardType type { get; private set; }

		/// <summary>
		/// ポイントタイプ
		/// </summary>
		public GameEnum.PointType pointType { get; private set; }

		/// <summary>
		/// 報酬内容ID
		/// </summary>
		public string rewardId { get; private set; }

        // 閾値：ランダム確率
        public float probability { get; private set; }

        /// <summary>
        /// 報酬数
        /// </summary>
        public int quantity { get; private set; }

		/// <summary>
		/// 確定最小数
		/// </summary>
		public int min { get; private set; }

		/// <summary>
		/// 確定最大数
		/// </summary>
		public int max { get; private set; }

		/// <summary>
		/// 説明文
		/// </summary>
		public string description { get; private set; }

		/// <summary>
		/// カードR情報
		/// </summary>
		public int level { get; private set; }

		/// <summary>
		/// カードR情報
		/// </summary>
		public int exp { get; private set; }

		/// <summary>
		/// アビリティ情報
		/// </summary>
		public string abilityName { get; private set; }

		/// <summary>
		/// アビリティ情報
		/// </summary>
		public GameEnum.AbilityEffectType effectType { get; private set; }

		/// <summary>
		/// アビリティ情報
		/// </summary>
		public GameEnum.AbilityRarity abilityRarity { get; private set; }

		/// <summary>
		/// アビリティ情報
		/// </summary>
		public GameEnum.WeaponType weaponType { get; private set; }

		/// <summary>
		/// アビリティ情報
		/// </summary>
		public GameEnum.AbilityEffectValueType valueType { get; private set; }

		/// <summary>
		/// アビリティ情報
		/// </summary>
		public int baseValue { get; private set; }

		/// <summary>
		/// 詳細情報
		/// </summary>
		private RewardDetailInfo _detailInfo;

		/// <summary>
		/// 表示用の情報を取得する
		/// </summary>
		public RewardDetailInfo detailInfo
		{
			get
			{
				// The detail is built once and cached, so a SetReward* call made after the first
				// read of detailInfo is not reflected in it; set the data first.
				if (_detailInfo == null)
				{
					_detailInfo = new RewardDetailInfo(this);
				}
				return _detailInfo;
			}
		}

		/// <summary>
		/// 並び順用の優先度（大きいほど優先）
		/// </summary>
		public int priority { get; private set; }

		/// <summary>
		/// 並び順用の初期ポジション（サーバ返却順）
		/// </summary>
		public int initPos { get; private set; }

		public override bool Equals(object obj)
		{
			RewardInfo info = obj as RewardInfo;

			if (info == null)
			{
				return false;
			}

			// Equality compares type, pointType, rewardId, quantity, level and the four ability
			// enums. It ignores category, probability, min, max, description, abilityName,
			// baseValue and the sort fields, so two rewards that differ only in probability
			// compare equal.
			return (type == info.type)
				   && (pointType == info.pointType)
				   && (rewardId == info.rewardId)
				   && (quantity == info.quantity)
				   && (level == info.level)
				   && (effectType == info.effectType)
				   && (abilityRarity == info.abilityRarity)
				   && (weaponType == info.weaponType)
				   && (valueType == info.valueType);
		}

		/// <summary>
		/// 並び順用の優先度を更新する
		/// </summary>
		public void UpdatePriority(System.Collections.Generic.List<GameEnum.RewardType> typeList, int pos = 0)
		{
			// priority is typeList.Count minus the type's index, so earlier list entries rank
			// higher and unlisted types get 0. Example: with list [CARD, ITEM, POINT], ITEM has
			// index 1 and gets priority 2, while CARD gets 3.
			int index = typeList.IndexOf(type);
			// initPos keeps the pos argument, which is 0 when omitted.
			this.initPos = pos;
			this.priority = index < 0 ? 0 : typeList.Count - index;
		}

		//--------------------------------------------------
		// 報酬種類別のデータ
		//--------------------------------------------------

		public void SetRewardVoiceData(GameEnum.RewardCategory category, string voiceId, float probability)
		{
			// Each setter overwrites only its own fields, so values left by an earlier setter on
			// the same instance, such as min or level, remain.
			this.category = category;
			this.type = GameEnum.RewardType.VOICE;
			this.rewardId = voiceId;

			this.probability = probability;
		}

		public void SetRewardSubcardData(GameEnum.RewardCategory category, string characterId, int quantity, float probability)
		{
			this.category = category;
			this.type = GameEnum.RewardType.SUBCARD;
			// For subcards, rewardId holds the character ID.
			this.rewardId = characterId;

			this.quantity = quantity;

			this.probability = probability;
		}

		/// <summary>
		/// Quartz rewards set no rewardId; quantity and description carry the data.
		/// </summary>
		public void SetRewardQuartzData(GameEnum.RewardCategory category, int quantity, string description, float probability)
		{
			this.category = category;
			this.type = GameEnum.RewardType.QUARTZ;
			this.quantity = quantity;
			this.description = description;

			this.probability = probability;
		}

		public void SetRewardItemData(GameEnum.RewardCategory category, string itemId, int min, int max, int quantity, float probability)
		{
			this.category = category;
			this.type = GameEnum.RewardType.ITEM;
			this.rewardId = itemId;

			// The item, point, exchange-material and key-item setters also record min and max,
			// which RewardDetailInfo shows when quantity is 0 or less.
			this.min = min;
			this.max = max;

			this.quantity = quantity;

			this.probability = probability;
		}

		public void SetRewardDressData(GameEnum.RewardCategory category, string dressId, float probability)
		{
			this.category = category;
			this.type = GameEnum.RewardType.DRESS;
			this.rewardId = dressId;

			this.probability = probability;
		}

		public void SetRewardCharacterStoryData(GameEnum.RewardCategory category, string characterStoryId, float probability)
		{
            // Character stories, like voices and dresses, carry only an ID and a probability.
            this.category = category;
            this.type = GameEnum.RewardType.CHARACTER_STORY;
            this.rewardId = characterStoryId;

            this.probability = probability;
        }

        public void SetRewardCardData(GameEnum.RewardCategory category, string cardId, int level, int quantity, float probability)
		{
			this.category = category;
			this.type = GameEnum.RewardType.CARD;
			this.rewardId = cardId;
			this.level = level;

			this.quantity = quantity;

			this.probability = probability;
		}

		public void SetRewardPointData(GameEnum.RewardCategory category, GameEnum.PointType pointType, int min, int max, int quantity, float probability)
		{
			this.category = category;
			this.type = GameEnum.RewardType.POINT;
			// Point rewards are identified by pointType instead of rewardId.
			this.pointType = pointType;

			this.min = min;
			this.max = max;

			this.quantity = quantity;

			this.probability = probability;
		}

		/// <summary>
		/// The ability setter leaves probability unchanged and stores characterAbilityId as
		/// rewardId, which is null when the argument is omitted.
		/// </summary>
		public void SetRewardAbilityData(GameEnum.RewardCategory category, GameEnum.AbilityEffectType effectType, string abilityName, GameEnum.AbilityRarity abilityRarity, GameEnum.WeaponType weaponType, GameEnum.AbilityEffectValueType valueType, int baseValue, string characterAbilityId = null)
		{
			this.category = category;
			this.type = GameEnum.RewardType.ABILITY;

			this.effectType = effectType;
			this.abilityName = abilityName;
			this.abilityRarity = abilityRarity;
			this.weaponType = weaponType;
			this.valueType = valueType;
			this.baseValue = baseValue;

            this.rewardId = characterAbilityId;
		}

		public void SetRewardExchangeMaterialData(GameEnum.RewardCategory category, string exchangeMaterialId, int min, int max, int quantity, float probability)
		{
			this.category = category;
			this.type = GameEnum.RewardType.EXCHANGE_MATERIAL;
			// Exchange materials and key items store their IDs in rewardId, as items do, along
			// with the same min, max and quantity fields.
			this.rewardId = exchangeMaterialId;

			this.min = min;
			this.max = max;
			this.quantity = quantity;

			this.probability = probability;
		}

		public void SetRewardKeyItemData(GameEnum.RewardCategory category, string keyItemId, int min, int max, int quantity, float probability)
		{
			this.category = category;
			this.type = GameEnum.RewardType.KEYITEM;
			this.rewardId = keyItemId;

			this.min = min;
			this.max = max;

			this.quantity = quantity;

			this.probability = probability;
		}

	}

} 
