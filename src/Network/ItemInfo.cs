/*
 * Wraps item master data, builds term and effect objects from its sub-records, and answers whether
 * an effect applies to a given card or rarity. Most values are read from the stored response on
 * each access, while the effect's target card ids and rarities are copied into lists at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace Network
{
	public class ItemInfo
	{
		public ItemInfo(Dalnomex.Api.ItemMasterResponseData data)
		{
			this.data = data;

			// ItemEffectInfo reads the fields of data.effect in its constructor, so the response
			// must carry an effect record; the term, by contrast, may be absent.
			term = new ItemTermInfo (data.term);
			effect = new ItemEffectInfo (data.effect);
		}

		private Dalnomex.Api.ItemMasterResponseData data { get; set; }

		public string itemId {
			get { return data.item_id; }
		}
		public string name {
			get { return data.name; }
		}
		public string description {
			get { return data.description; }
		}
		public int rarity {
			get { return data.rarity; }
		}
		public ItemTermInfo term { get; private set; }
		public ItemEffectInfo effect { get; private set; }
		public int sequence {
			get { return data.sequence;	}
		}
		public int limitPerUse {
			get { return data.limit_per_use; }
		}
		public bool oneDayOnly {
			get { return data.effect.one_day_only; }
		}
	}
	
	public class ItemTermInfo
	{
		public ItemTermInfo(Dalnomex.Api.ItemTermResponseData data)
		{
			// A missing term is replaced by a fresh ItemTermResponseData, so start and end return
			// that type's default values instead of throwing.
			if(data!=null)
				this.data = data;
			else this.data = new Dalnomex.Api.ItemTermResponseData();
		}

		private Dalnomex.Api.ItemTermResponseData data { get; set; }

		public UInt64 start {
			get { return data.start; }
		}
		public UInt64 end {
			get { return data.end; }
		}
	}
	
	public class ItemEffectInfo
	{
		public ItemEffectInfo(Dalnomex.Api.ItemEffectResponseData data)
		{
			this.data = data;

			if (data.target_card_ids != null) {
				targetCardIds = new List<string> (data.target_card_ids);
			} else {
				targetCardIds = new List<string> ();
			}

			if (data.target_rarities != null) {
				var rarities = new List<int> ();
				// Only the rarity number of each entry is kept: for entries with rarities 3 and 4,
				// targetRarities holds 3 and 4.
				for (int i = 0; i < data.target_rarities.Length; i++) {
					rarities.Add (data.target_rarities [i].rarity);
				}
				targetRarities = rarities.AsReadOnly ();
			} else {
				targetRarities = new List<int> ().AsReadOnly ();
			}
		}

		private Dalnomex.Api.ItemEffectResponseData data { get; set; }

		public GameEnum.ItemCategory category {
			get { return data.category; }
		}
		public int rarity {
			get { return data.rarity; }
		}
		public int times {
			get { return data.times; }
		}
		public GameEnum.GachaType gachaType {
			get { return data.gacha_type; }
		}
		public int value {
			get { return data.value; }
		}
		public float rate {
			get { return data.rate; }
		}
		public int exp {
			get { return data.exp; }
		}
		public string targetExchangeId {
			get { return data.target_exchange_id; }
		}
		public GameEnum.ItemTargetTeam targetTeam {
			get { return data.target_team; }
		}
		public bool excludeEc {
			get { return data.exclude_ec; }
		}

		public List<string> targetCardIds;
		public ReadOnlyCollection<int> targetRarities;

		/// <summary>
		/// 指定されたカードがEFFECTの対象カードかどうか（対象カードの指定がない場合はtrueで返る）
		/// </summary>
		public bool IsTargetCard(string cardId)
		{
			// With no target ids the effect applies to every card; otherwise the id must be in the
			// list, and List.Contains compares strings by value.
			if (targetCardIds == null || targetCardIds.Count == 0)
				return true;

			return targetCardIds.Contains (cardId);
		}
		/// <summary>
		/// 指定されたレアリティがEFFECTの対象レアリティかどうか（対象レアリティの指定がない場合はtrueで返る）
		/// </summary>
		public bool IsTargetRarity(int rarity)
		{
			// Rarities follow the same rule: with targets 3 and 4, IsTargetRarity(4) is true and
			// IsTargetRarity(5) is false, and with no targets any rarity matches.
			if (targetRarities == null || targetRarities.Count == 0)
				return true;
			
			return targetRarities.Contains (rarity);
		}
	}
}
