/*
 * Holds the sort and filter settings for a list of user abilities and applies them. Filter drops
 * abilities whose main effect type or rarity is flagged in one of two flag tables, which the
 * Set...Filter methods rebuild and the GetCurrent... methods read back. Sort and RecommendSort
 * return sorted copies. AbilityCompare builds a chain of key comparers from sortType, takes the
 * first non-zero result and flips its sign by sortOrder.
 */
using System;
using System.Collections.Generic;
using Network;

	public class AbilitySortParameter
	{
		/// <summary>
		/// Each comparer result is multiplied by this value. ASC keeps the raw ascending order and
		/// DESC negates it: a level difference of 5 becomes -5 under DESC, so the higher level
		/// comes first.
		/// </summary>
		public enum SortOrder {
			ASC = 1,
			DESC = -1,
		}
		/// <summary>
		/// Selects the comparer chain in AbilityCompare. RECOMMEND has no case there; RecommendSort
		/// orders by recommendation instead.
		/// </summary>
		public enum SortType
		{
			PARAMETER = 0, //属性順
			LV,            //レベル順
			RARE,          //レアリティ順
			GET,           //入手順
			WEAPON,        //武器
			RECOMMEND,     //おすすめ順
		}

		/// <summary>
		/// One comparer step: a negative result puts a before b, a positive one puts it after, and
		/// zero defers to the next step in the chain.
		/// </summary>
		private delegate int AbilitySortDelegate(UserAbilityInfo a, UserAbilityInfo b);

		/// <summary>
		/// Starts at DESC, so a new instance lists larger keys first.
		/// </summary>
		public SortOrder sortOrder = SortOrder.DESC;
		public SortType sortType;

		//ここで属性ごとのソートフラグを記憶して表示する
		private Dictionary<GameEnum.Parameter, bool> _parameterFilter;
		/// <summary>
		/// As with the parameter table above, a true flag means Filter removes abilities with that
		/// value rather than keeping them.
		/// </summary>
		private Dictionary<GameEnum.AbilityRarity, bool> _rarityFilter;

		/// <summary>
		/// Adds a false entry for every defined enum value, so Filter's indexers find a key for any
		/// defined effect type or rarity. Nothing is excluded until a Set...Filter call.
		/// </summary>
		public AbilitySortParameter()
		{
			//今のselectboolがないとき初期化する
			_parameterFilter = new Dictionary<GameEnum.Parameter, bool>();
			foreach (GameEnum.Parameter one in Enum.GetValues(typeof(GameEnum.Parameter)))
			{
				_parameterFilter.Add(one, false);
			}

			//レアリティに関しても同様の判定を行う
			_rarityFilter = new Dictionary<GameEnum.AbilityRarity, bool>();
			foreach (GameEnum.AbilityRarity one in Enum.GetValues(typeof(GameEnum.AbilityRarity)))
			{
				_rarityFilter.Add(one, false);
			}

		}

		/// <summary>
		/// パラメータフィルタを設定するメソッド
		/// </summary>
		/// <param name="parameterList">パラメータのリスト</param>
		public void SetParameterFilter(List<GameEnum.Parameter> parameterList)
		{
			//今のselectboolがないとき初期化する
			foreach (GameEnum.Parameter one in Enum.GetValues(typeof(GameEnum.Parameter)))
			{
				// Clears every flag first, so the call replaces the previous selection instead of
				// adding to it.
				_parameterFilter[one] = false;
			}

			//選択された状態のポジションのフラグをたてる
			foreach (var one in parameterList)
			{
				// Values that are not keys, such as an int cast to the enum with no defined
				// member, are skipped. Duplicates just set the same flag again.
				if(_parameterFilter.ContainsKey(one))
				{
					_parameterFilter[one] = true;
				}
			}
		}

		/// <summary>
		/// 現在のパラメータフィルター
		/// </summary>
		/// <returns>現在のパラメータフィルター</returns>
		public List<GameEnum.Parameter> GetCurrentParameterFilter()
		{
			// Collects the keys whose flag is true, which are the excluded parameters; an empty
			// list means nothing is excluded.
			List<GameEnum.Parameter> parameterList = new List<GameEnum.Parameter>();
			foreach (KeyValuePair<GameEnum.Parameter, bool> one in _parameterFilter)
			{
				//該当する属性だったら
				if (one.Value)
				{
					parameterList.Add(one.Key);
				}
			}

			return parameterList;
		}
		/// <summary>
		/// レアリティフィルタを設定するメソッド
		/// </summary>
		/// <param name="rarityList">レアリティのリスト</param>
		public void SetRarityFilter(List<GameEnum.AbilityRarity> rarityList)
		{
			//今のselectboolがないとき初期化する
			foreach (GameEnum.AbilityRarity one in Enum.GetValues(typeof(GameEnum.AbilityRarity)))
			{
				// Same reset-then-set pattern as SetParameterFilter.
				_rarityFilter[one] = false;
			}

			//選択された状態のポジションのフラグをたてる
			foreach (var one in rarityList)
			{
				if(_rarityFilter.ContainsKey(one))
				{
					_rarityFilter[one] = true;
				}
			}
		}

		/// <summary>
		/// 現在のレアリティフィルター
		/// </summary>
		/// <returns>現在のレアリティフィルター</returns>
		public List<GameEnum.AbilityRarity> GetCurrentRarityFilter()
		{
			// Returns the rarities currently flagged for exclusion, or an empty list when none
			// are.
			List<GameEnum.AbilityRarity> rarityList = new List<GameEnum.AbilityRarity>();
			foreach (KeyValuePair<GameEnum.AbilityRarity, bool> one in _rarityFilter)
			{
				//該当するレアリティだったら
				if (one.Value)
				{
					rarityList.Add(one.Key);
				}
			}

			return rarityList;
		}
		/// <summary>
		/// 属性とレアリティによるフィルター
		/// 属性のselectがtrueだったら返さない
		/// </summary>
		/// <returns>結果</returns>
		/// <param name="abilities">生成したスキルのリスト</param>
		public List<UserAbilityInfo> Filter(List<UserAbilityInfo> abilities)
		{
			List<UserAbilityInfo> result = new List<UserAbilityInfo>();
			// An ability is kept only when both its main effect type and its rarity are unflagged.
			// The input list is left unchanged and a new list is returned; a value that is not a
			// key makes the indexer throw.
			foreach(UserAbilityInfo one in abilities) 
			{
				//属性またはレアリティフィルターのチェックが入っていたら除外する
				if(_parameterFilter[one.mainEffect.effectType] || _rarityFilter [one.rarity]) 
				{
					continue;
				}
				result.Add(one);
			}
			//Listを返す
			return result;
		}

		/// <summary>
		/// Sorts a copy, so the caller's list keeps its order. List.Sort is not stable, so the
		/// tie-breaker chain in AbilityCompare decides the order of entries that share a primary
		/// key.
		/// </summary>
		public List<UserAbilityInfo> Sort(List<UserAbilityInfo> abilities)
		{
			//ここで初期化して返す
			List<UserAbilityInfo> result = new List<UserAbilityInfo>(abilities);

			result.Sort((left, right) => AbilityCompare(this, left, right));

			return result;
		}

		public List<UserAbilityInfo> RecommendSort (List<UserAbilityInfo> abilities, CharacterInfo info, UserCharacterInfo userCharacterInfo) {
			//ここで初期化して返す
			List<UserAbilityInfo> result = new List<UserAbilityInfo>(abilities);
			// Compares by the weapon-adjusted main effect value alone, with no tie-breakers, and
			// applies sortOrder the same way as AbilityCompare.
			result.Sort((left, right) => CompareByRecommend(left, right, info, userCharacterInfo) * (int)sortOrder);
			return result;
		}
		/// <summary>
		/// SortParameterに応じた比較順でスキルを比較する
		/// </summary>
		/// <returns>The compare.</returns>
		/// <param name="sortParam">Sort parameter.</param>
		/// <param name="left">Left.</param>
		/// <param name="right">Right.</param>
		public static int AbilityCompare(AbilitySortParameter sortParam, UserAbilityInfo left, UserAbilityInfo right)
		{
			// The null checks run before the sortOrder multiply, so a null entry sorts after
			// non-null ones in either order.
			if (left == null)
			{
				return 1;
			}
			if (right == null)
			{
				return -1;
			}
			// The chain is rebuilt on every comparison. Each case leads with its primary key,
			// falls back to the other keys, and ends with acquisition time.
			List<AbilitySortDelegate> compareList = new List<AbilitySortDelegate>();
			switch (sortParam.sortType)
			{
			case SortType.PARAMETER:
				compareList.Add(CompareByParameterType);
				compareList.Add(CompareByParameterValue);
				compareList.Add(CompareByRarity);
				compareList.Add(CompareByLevel);
				compareList.Add(CompareByGet);
				break;
			case SortType.LV:
				compareList.Add(CompareByLevel);
				compareList.Add(CompareByParameterType);
				compareList.Add(CompareByParameterValue);
				compareList.Add(CompareByRarity);
				compareList.Add(CompareByGet);
				break;
			case SortType.RARE:
				compareList.Add(CompareByRarity);
				compareList.Add(CompareByParameterType);
				compareList.Add(CompareByParameterValue);
				compareList.Add(CompareByLevel);
				compareList.Add(CompareByGet);
				break;
			// GET uses acquisition time alone, which already separates any two entries created at
			// different times.
			case SortType.GET:
				compareList.Add(CompareByGet);
				break;
			case SortType.WEAPON:
				compareList.Add(CompareByWeaponType);
				compareList.Add(CompareByParameterType);
				compareList.Add(CompareByParameterValue);
				compareList.Add(CompareByRarity);
				compareList.Add(CompareByGet);
				break;
      		}

			// Example with PARAMETER and DESC: a HEALTH ability (rank 3) against an ATTACK one
			// (rank 2) gives 3 - 2 = 1 from the first step, and times -1 that is -1, so HEALTH is
			// listed first.
			return Sort(compareList, left, right) * (int)sortParam.sortOrder;
		}
		/// <summary>
		/// 属性のValueの比較
		/// </summary>
		/// <returns>比較した結果</returns>
		/// <param name="a">左のスキル情報</param>
		/// <param name="b">右のスキル情報</param>
		private static int CompareByParameterValue(UserAbilityInfo a, UserAbilityInfo b)
		{
			// Only the sign of the difference matters. The rarity, level and weapon comparers
			// below follow the same subtraction pattern.
			return a.mainEffect.value - b.mainEffect.value;
		}
		/// <summary>
		/// 属性の種類の比較
		/// </summary>
		/// <returns>比較した結果</returns>
		/// <param name="a">左のスキル情報</param>
		/// <param name="b">右のスキル情報</param>
		private static int CompareByParameterType(UserAbilityInfo a, UserAbilityInfo b)
		{
			// Compares the ranks from AbilityParameterOrder rather than the enum values
			// themselves.
			return AbilityParameterOrder(a.mainEffect.effectType) - AbilityParameterOrder(b.mainEffect.effectType);
		}
		/// <summary>
		/// レアリティの比較
		/// </summary>
		/// <returns>比較した結果</returns>
		/// <param name="a">左のスキル情報</param>
		/// <param name="b">右のスキル情報</param>
		private static int CompareByRarity(UserAbilityInfo a, UserAbilityInfo b)
		{
			// Compares the underlying enum integers, so the numeric values of AbilityRarity set
			// the ranking.
			return (int)a.rarity - (int)b.rarity;
		}
		/// <summary>
		/// レベルの比較
		/// </summary>
		/// <returns>比較した結果</returns>
		/// <param name="a">左のスキル情報</param>
		/// <param name="b">右のスキル情報</param>
		private static int CompareByLevel(UserAbilityInfo a, UserAbilityInfo b)
		{
			return a.level - b.level;
		}
		/// <summary>
		/// 武器タイプの比較
		/// </summary>
		/// <returns>比較した結果</returns>
		/// <param name="a">左のスキル情報</param>
		/// <param name="b">右のスキル情報</param>
		private static int CompareByWeaponType(UserAbilityInfo a, UserAbilityInfo b)
		{
			// Groups abilities by the integer value of weponType.
			return (int)a.weponType - (int)b.weponType;
		}
		/// <summary>
		/// 入手順の比較
		/// </summary>
		/// <returns>比較した結果</returns>
		/// <param name="a">左のスキル情報</param>
		/// <param name="b">右のスキル情報</param>
		private static int CompareByGet(UserAbilityInfo a, UserAbilityInfo b)
		{
			//同じ時は0を返さないとリストのソートが正しく機能しない
			int result = 0;
			if (a.time.create != b.time.create)
			{
				// Returns only ±1 instead of subtracting the times, so the size of the gap never
				// affects the result. The times are known to differ here, so >= acts as >.
				result = a.time.create >= b.time.create ? 1 : -1;
			}

			return result;
		}

		/// <summary>
		/// おすすめスキルの比較
		/// </summary>
		/// <param name="a">左のスキル情報</param>
		/// <param name="b">右のスキル情報</param>
		/// <param name="info">キャラクター</param>
		/// <param name="userCharacterInfo">ユーザーのキャラクター</param>
		private static int CompareByRecommend(UserAbilityInfo a, UserAbilityInfo b, CharacterInfo info, UserCharacterInfo userCharacterInfo)
		{
			// Works in doubles so the weapon bonus percentage can scale the value before
			// truncation.
			double l = a.mainEffect.value;
			double r = b.mainEffect.value;
			if (a.weponType.Equals (info.weaponType)) {
				// Example: value 100 with weaponEffect.value 20 on a matching weapon becomes 100 *
				// (1 + 0.2) = 120. Against an unmatched 110 the result is 120 - 110 = 10, so under
				// DESC the first ability ranks higher.
				l *= 1 + (userCharacterInfo.weaponEffect.value) / 100d;
			}
			if (b.weponType.Equals (info.weaponType)) {
				r *= 1 + (userCharacterInfo.weaponEffect.value) / 100d;
			}

			// Each side is truncated separately, so 100.9 and 100.2 both become 100 and compare
			// equal.
			return (int)l - (int)r;
		}

		/// <summary>
		/// 比較リストの順に比較する
		/// </summary>
		/// <returns>比較した結果</returns>
		/// <param name="sortList">ソートリスト</param>
		/// <param name="a">左のスキル情報</param>
		/// <param name="b">右のスキル情報</param>
		private static int Sort(List<AbilitySortDelegate> sortList, UserAbilityInfo a, UserAbilityInfo b)
		{
			// Steps run in list order, and a later step is evaluated only on a tie. An empty list
			// returns 0 for every pair.
			foreach (AbilitySortDelegate one in sortList)
			{
				//最初に違いがあったらその結果を返す
				int result = one(a, b);
				if (result != 0)
				{
					return result;
				}
			}
			return 0;
		}

		/// <summary>
		/// 属性の順序を指定
		/// </summary>
		/// <returns>優先度</returns>
		/// <param name="type">属性</param>
		private static int AbilityParameterOrder(GameEnum.Parameter type)
		{
			// Under DESC the higher rank comes first: HEALTH, then ATTACK, then DEFENSE. Every
			// other parameter shares rank 0 and ties on this step.
			switch (type)
			{
			case GameEnum.Parameter.HEALTH:
				return 3;
			case GameEnum.Parameter.ATTACK:
				return 2;
			case GameEnum.Parameter.DEFENSE:
				return 1;

			}
			return 0;
		}
	}
