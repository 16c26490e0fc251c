/*
 * Read-only wrapper over one BattleRewardData that exposes its fields and sorts the reward as Luna
 * or treasure by its type.
 */
using UnityEngine;

namespace Game
{
	public class BattleRewardInfo
	{
		private BattleRewardData _data;

		public BattleRewardInfo(BattleRewardData data)
		{
			this._data = data;
		}

		public string rewardId
		{
			get
			{
				return this._data.rewardId;
			}
		}

		public GameEnum.GiftOpenedType type
		{
			get
			{
				return this._data.type;
			}
		}

		public int quantity
		{
			get
			{
				return this._data.quantity;
			}
		}

		public int rarity
		{
			get
			{
				return this._data.rarity;
			}
		}

		public bool IsLuna
		{
			get
			{
				return this.type == GameEnum.GiftOpenedType.LUNA;
			}
		}

		/// <summary>
		/// Any type other than LUNA counts as treasure, so exactly one of IsLuna and IsTreasure is
		/// true.
		/// </summary>
		public bool IsTreasure
		{
			get
			{
				return !this.IsLuna;
			}
		}

		public BattleRewardData CloneCoreData()
		{
			return this._data.Clone();
		}

		/// <summary>
		/// The text includes type, quantity, rarity and both flags, but not rewardId.
		/// </summary>
		public override string ToString()
		{
			return string.Format("[BattleRewardInfo: type={0}, quantity={1}, rarity={2}, IsLuna={3}, IsTreasure={4}]", new object[]
			{
				this.type,
				this.quantity,
				this.rarity,
				this.IsLuna,
				this.IsTreasure
			});
		}
	}
}
