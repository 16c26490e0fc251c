/*
 * Builds battle data for sandbox runs. Fixed battle data is parsed from a JSON text resource, and
 * its waves are replaced by the current quest's enemy waves when quest start info exists. The
 * result is then wrapped into BattleInfo or BattleFixedInfo; the arena variant changes only the
 * battle type. Reward lists are assembled from per-rarity counts, and a private helper produces
 * one random reward entry or none.
 */
using Dalnomex;
using Dalnomex.Api;
using Game;
using UnityEngine;
using System;
using System.Collections.Generic;
using Network;

namespace Sandbox
{
	public class DummyBattleDataProvider 
	{
		public static Game.BattleInfo CreateBattleInfo()
		{
			return new BattleInfo(CreateBattleFixedData());
		}

		public static BattleFixedInfo CreateBattleFixedInfo()
		{
			return new BattleFixedInfo(CreateBattleFixedData());
		}

		/// <summary>
		/// デバッグ用バトル参照定数データ生成
		/// </summary>
		/// <returns></returns>
		public static BattleFixedData CreateBattleFixedData()
		{
			var questStartInfo = DalnomexDataManager.GetQuestStartinfo();;

			string json = Resources.Load<TextAsset>("Debug/_DebugBattleFixed").text;
			Debug.Log(json);
			BattleFixedData data = JsonUtility.FromJson<BattleFixedData>(json);

			if (questStartInfo != null)
			{
				// A null enemyWaves becomes an empty list. Without quest info, the waves from the
				// JSON stay.
				data.waves = questStartInfo.enemyWaves ?? new List<Game.BattleWaveData>();
			}

			return data;
		}

		public static Game.BattleFixedInfo CreateBattleFixedInfoInArena()
		{
			return new BattleFixedInfo(CreateBattleFixedDataInArena());
		}

		/// <summary>
		/// デバッグ用バトル参照定数データ生成(アリーナ版)
		/// </summary>
		/// <returns></returns>
		public static Game.BattleFixedData CreateBattleFixedDataInArena()
		{
			// Each call reloads and parses the JSON, so setting ARENA here never alters data
			// returned by earlier calls.
			var data = CreateBattleFixedData();
			data.situation.battleType = GameEnum.BattleType.ARENA;

			return data;
		}

		public static List<BattleRewardInfo> CreateRewardList(int lunaCount, int goldCount = 0, int silverCount = 0, int bronzeCount = 0)
		{
			var rewardDataList = new List<BattleRewardData>();
			// The LUNA entry is always first, even when lunaCount is 0.
			rewardDataList.Add(new BattleRewardData
				{
					rewardId = string.Empty,
					rarity = 0,
					quantity = lunaCount,
					type = GameEnum.GiftOpenedType.LUNA,
				}
			);

			// Each ID is the rarity name plus the loop index. For example, CreateRewardList(100,
			// 2, 1) yields LUNA, SSR0, SSR1 and R0.
			for (int i = 0; i < goldCount; i++)
			{
				string gold = GameEnum.AbilityRarity.SSR.ToString() + i;

				rewardDataList.Add(new BattleRewardData
					{
						rewardId = gold,
						rarity = 5,			// SSR扱い 5つ星
						quantity = 1,
						type = GameEnum.GiftOpenedType.CARD,
					}
				);
			}

			for (int i = 0; i < silverCount; i++)
			{
				string silver = GameEnum.AbilityRarity.R.ToString() + i;

				rewardDataList.Add(new BattleRewardData
					{
						rewardId = silver,
						rarity = 2,							// R扱い 2つ星
						quantity = 1,
						type = GameEnum.GiftOpenedType.CARD
					}
				);
			}

			for (int i = 0; i < bronzeCount; i++)
			{
				string bronze = GameEnum.AbilityRarity.N.ToString() + i;

				rewardDataList.Add(new BattleRewardData
					{
						rewardId = bronze,
						rarity = 0,							// C扱い 1つ星
						quantity = 1,
						type = GameEnum.GiftOpenedType.CARD
					}
				);
			}

			return Utility.ConvertList(rewardDataList, reward => new BattleRewardInfo(reward));
		}

		#region DEBUG_CODE
		private static List<BattleRewardData> _CreateBattleRewardList(List<Dalnomex.Api.RewardDto> dtoList)
		{
			var reward = new List<Game.BattleRewardData>();
			var data = new Game.BattleRewardData();

			// Range(0, 4) returns 0 to 3, so case 3 falls to default and returns an empty list.
			switch (UnityEngine.Random.Range(0, 4))
			{
				case 0:
					data.type = GameEnum.GiftOpenedType.LUNA;
					data.quantity = 123456;
					break;

				case 1:
					data.type = GameEnum.GiftOpenedType.CARD;
					data.quantity = 2;
					data.rarity = UnityEngine.Random.Range(1, 4);
					break;

				case 2:
					data.type = GameEnum.GiftOpenedType.ITEM;
					data.quantity = 1;
					data.rarity = 1;
					break;

				default:
					return reward;
			}

			// The ID joins type and rarity, e.g. CARD2. LUNA keeps its default rarity and gives
			// LUNA0.
			data.rewardId = data.type.ToString() + data.rarity;

			reward.Add(data);
			return reward;
		}
		#endregion
	}
}
