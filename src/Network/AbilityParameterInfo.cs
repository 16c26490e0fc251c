/*
 * Wraps an ability master response and its per-level entries in read-only objects.
 * AbilityParameterInfo reads effect type, rarity, name and base value straight from the stored
 * response. At construction it turns each per-level entry into an AbilityParametersInfo, which
 * holds level, value, luna cost and sell amount.
 */
using Dalnomex.Api;
using System.Collections.Generic;

namespace Network
{
	/// <summary>
	/// アビリティの情報.
	/// </summary>
	public class AbilityParameterInfo
	{
		#region プロパティ

		private AbilityParameterMasterResponseData dto { get; set; }

		/// <summary>
		/// アビリティ効果タイプ.
		/// </summary>
		public GameEnum.AbilityEffectType effectType
		{
			get { return this.dto.effect_type; }
		}

		/// <summary>
		/// アビリティのレアリティ.
		/// </summary>
		public GameEnum.AbilityRarity rarity
		{
			get { return this.dto.rarity; }
		}

		/// <summary>
		/// 名前.
		/// </summary>
		public string name
		{
			get { return this.dto.name; }
		}

		/// <summary>
		/// 基礎値.
		/// </summary>
		public int baseValue
		{
			get { return this.dto.base_value; }
		}

		/// <summary>
		/// 各レベルの値、消費素材リスト.
		/// </summary>
		/// <value>The parameters.</value>
		public List<AbilityParametersInfo> parameters { get; private set; }
		#endregion

		public AbilityParameterInfo(AbilityParameterMasterResponseData dto)
		{
			this.dto = dto;

			// The list is created even when the response has no entries, so callers get an empty
			// list rather than null.
			this.parameters = new List<AbilityParametersInfo>();
			if (this.dto.parameters != null)
			{
				foreach (var param in dto.parameters)
				{
					this.parameters.Add(new AbilityParametersInfo(param));
				}
			}
		}
	}

	/// <summary>
	/// アビリティ素材.
	/// </summary>
	public class AbilityParametersInfo
	{
		#region プロパティ

		private AbilityParameterParametersResponseData dto { get; set; }

		/// <summary>
		/// アビリティレベル.
		/// </summary>
		public int level
		{
			get { return this.dto.level; }
		}

		/// <summary>
		/// 値.
		/// </summary>
		public int value
		{
			get { return this.dto.value; }
		}

		/// <summary>
		/// 消費ルナ.
		/// </summary>
		public int luna
		{
			get { return this.dto.luna; }
		}

		/// <summary>
		/// 売却額ルナ.
		/// </summary>
		public int sell
		{
			get { return this.dto.sell; }
		}

		#endregion
		/// <summary>
		/// Keeps the response as given, and every property reads through it on each access.
		/// </summary>
		public AbilityParametersInfo(AbilityParameterParametersResponseData dto)
		{
			this.dto = dto;
		}
	}
}
