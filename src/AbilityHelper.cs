/*
 * Static helpers for abilities equipped on user characters, drawing on the master and user stores
 * of DalnomexDataManager. They sum the parameter bonuses of equipped abilities, applying
 * weapon-match scaling and per-parameter rounding. They look up sell values and level stats,
 * filter by rarity, and auto-equip recommended abilities across a deck and the remaining
 * characters, with RecommendSortAbilities ranking candidates. They also map slot indices to
 * request position names and run the enhance request coroutine with its timed result presentation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnomex.Api;
using Network;

/// <summary>
/// 能力汎用処理
/// </summary>
public static class AbilityHelper
{
    /// <summary>
    /// カードの持つ総能力を算出する
    /// </summary>
    /// <param param="userCharacterInfo">ユーザーキャラクター情報</param>
    /// <returns>ParameterInfo</returns>
    public static ParameterInfo CalcAbilityTotalParameter(UserCharacterInfo userCharacterInfo)
    {
        // Every parameter gets a zero entry first, so the += steps below never meet a missing key.
        Dictionary<GameEnum.Parameter, int> totalParameters = new Dictionary <GameEnum.Parameter, int>();

        foreach (GameEnum.Parameter paramType in Enum.GetValues(typeof(GameEnum.Parameter)))
        {
            totalParameters.Add(paramType, 0);
        }

        // A null character or an unknown master character yields a default ParameterInfo instead
        // of the zero totals.
        if (userCharacterInfo == null)
        {
            return new ParameterInfo();
        }

        var charaInfo = DalnomexDataManager.GetMaster ().GetCharacterInfo (userCharacterInfo.characterId);
        if (charaInfo == null)
        {
            return new ParameterInfo ();
        }

        // userCharacterInfo.ability is keyed by slot index, so only slots 0 to ABILITY_SET_MAX-1
        // that hold an ability are counted; an ability id unknown to user data is skipped.
        for (int i = 0; i < GameDefine.ABILITY_SET_MAX; i++)
        {
            // セットされている能力セットの処理
            if (userCharacterInfo.ability.ContainsKey(i))
            {
                var userAbilityInfo = DalnomexDataManager.GetUser().GetUserAbility(userCharacterInfo.ability[i]);
                if (userAbilityInfo != null)
                {
                    // Each ability is summed into its own zeroed table, so the weapon multiplier
                    // and rounding apply per ability before its values join the totals.
                    Dictionary<GameEnum.Parameter, int> abilityParameters = new Dictionary<GameEnum.Parameter, int>();
                    foreach (GameEnum.Parameter paramType in Enum.GetValues(typeof(GameEnum.Parameter)))
                    {
                        abilityParameters.Add(paramType, 0);
                    }

                    // 所有武器相性によるステータスの倍率
                    double weaponEffect = ((charaInfo.weaponType == userAbilityInfo.weponType && userCharacterInfo.weaponEffect.valueType == GameEnum.AbilityEffectValueType.RATE) ? ((((double)userCharacterInfo.weaponEffect.value) / 100.0d) + 1.0d) : 1.0d);
                    // 所有武器相性によるステータスの加算値
                    int weaponFixedEffect = ((charaInfo.weaponType == userAbilityInfo.weponType && userCharacterInfo.weaponEffect.valueType == GameEnum.AbilityEffectValueType.FIXED) ? (userCharacterInfo.weaponEffect.value) : 0);

                    // 能力効果
                    abilityParameters[userAbilityInfo.mainEffect.effectType] += userAbilityInfo.mainEffect.value;

                    // サブ効果
                    foreach (AbilityEffectInfo effect in userAbilityInfo.subEffects)
                    {
                        abilityParameters[effect.effectType] += effect.value;
                    }

                    // 切り捨て、切り上げ
                    foreach (GameEnum.Parameter paramType in Enum.GetValues(typeof(GameEnum.Parameter)))
                    {
                        // Example with a 1.25 multiplier and 10 points: ATTACK rounds up, 12.5
                        // becoming 13, while SPEED rounds down to 12.
                        if (GetRoundingType(paramType) == GameEnum.RoundingType.CEIL)
                        {
                            totalParameters[paramType] += (int) Math.Ceiling(abilityParameters[paramType] * weaponEffect) + weaponFixedEffect;
                        }
                        else
                        {
                            totalParameters[paramType] += (int) Math.Floor(abilityParameters[paramType] * weaponEffect) + weaponFixedEffect;
                        }
                    }
                }
            }
        }

        // The critical rate total is divided by 10 as a float, so an integer sum of 125 becomes
        // 12.5f.
        return new ParameterInfo(totalParameters[GameEnum.Parameter.HEALTH],
                totalParameters[GameEnum.Parameter.ATTACK],
                totalParameters[GameEnum.Parameter.DEFENSE],
                totalParameters[GameEnum.Parameter.SPEED],
                (totalParameters[GameEnum.Parameter.CRITICAL_RATE] / 10.0f),
                totalParameters[GameEnum.Parameter.AGILITY],
                totalParameters[GameEnum.Parameter.ACCURACY]);
    }

    /// <summary>
    /// 各パラメーターの切り捨て・切り上げ設定を取得する
    /// </summary>
    /// <param name="param">パラメータタイプ</param>
    /// <returns>RoundingType</returns>
    public static GameEnum.RoundingType GetRoundingType(GameEnum.Parameter param)
    {
        // HEALTH, ATTACK and DEFENSE round up. Every other parameter, including any value not
        // listed, rounds down.
        switch (param)
        {
            case GameEnum.Parameter.SPEED:
            case GameEnum.Parameter.AGILITY:
            case GameEnum.Parameter.ACCURACY:
            case GameEnum.Parameter.CRITICAL_RATE:
                return GameEnum.RoundingType.FLOOR;
            case GameEnum.Parameter.ATTACK:
            case GameEnum.Parameter.DEFENSE:
            case GameEnum.Parameter.HEALTH:
                return GameEnum.RoundingType.CEIL;
            default:
                return GameEnum.RoundingType.FLOOR;
        }
    }

    /// <summary>
    /// 売却値を計算する
    /// </summary>
    /// <param name="infoList">UserAbilityInfo</param>
    /// <returns>int</returns>
    public static int GetSellingValue(List<UserAbilityInfo> infoList)
    {
        int value = 0;
        // An empty list gives 0. Abilities without a master entry, or without a row for their
        // current level, add nothing to the total.
        foreach (var one in infoList)
        {
            // The master table is keyed by the main effect type name, the rarity name and
            // baseValue. The same lookup is repeated in GetParametersInfo and
            // GetNextParametersInfo.
            AbilityParameterInfo param = DalnomexDataManager.GetMaster().GetAbilityParameterInfo(one.mainEffect.effectType.ToString(), one.rarity.ToString(), one.baseValue);
            if (param != null)
            {
                if (param.parameters != null)
                {
                    AbilityParametersInfo info = param.parameters.Find(a => a.level == one.level);
                    if (info != null)
                    {
                        value += info.sell;
                    }
                }
            }
        }
        return value;
    }

    /// <summary>
    /// レベルに対するステータスを取得する
    /// </summary>
    /// <param name="info">UserAbilityInfo</param>
    /// <returns>AbilityParametersInfo</returns>
    public static AbilityParametersInfo GetParametersInfo(UserAbilityInfo info)
    {
        // Returns null when the master entry or its parameter list is missing, or when no row
        // matches the ability's current level.
        AbilityParameterInfo param = DalnomexDataManager.GetMaster().GetAbilityParameterInfo(info.mainEffect.effectType.ToString(), info.rarity.ToString(), info.baseValue);
        if (param != null)
        {
            if (param.parameters != null)
            {
                return param.parameters.Find(a => a.level == info.level);
            }
        }

        return null;
    }

    /// <summary>
    /// 次レベルのステータスを取得する
    /// </summary>
    /// <param name="info">UserAbilityInfo</param>
    /// <returns>AbilityParametersInfo</returns>
    public static AbilityParametersInfo GetNextParametersInfo(UserAbilityInfo info)
    {
        AbilityParameterInfo param = DalnomexDataManager.GetMaster().GetAbilityParameterInfo(info.mainEffect.effectType.ToString(), info.rarity.ToString(), info.baseValue);
        if (param != null)
        {
            if (param.parameters != null)
            {
                // Looks up the row for level + 1, so it returns null whenever the table has no
                // next-level row.
                return param.parameters.Find(a => a.level == info.level + 1);
            }
        }

        return null;
    }

    /// <summary>
    /// 指定レア度以上の能力が含まれているかどうか
    /// </summary>
    /// <param name="infoList">UserAbilityInfo</param>
	/// <param name="rarity">能力レア度</param>
    /// <returns>bool</returns>
    public static bool IsContainRare(List<UserAbilityInfo> infoList, GameEnum.AbilityRarity rarity)
    {
        // Returns on the first match; an empty list gives false.
        foreach (var one in infoList)
        {
			// UserAbilityInfo.rarityのint値がSSR=4, UR=5でやや直感に不一致なので仕方なくint値で
			if ((int)one.rarity >= (int)rarity)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 指定レア度以上の能力を抜きだし
    /// </summary>
    /// <param name="infoList">UserAbilityInfo</param>
    /// <param name="rarity">能力レア度</param>
    /// <returns>List<UserAbilityInfo></returns>
    public static List<UserAbilityInfo> GetSpecifiedRareList(List<UserAbilityInfo> infoList, GameEnum.AbilityRarity rarity)
    {
        List<UserAbilityInfo> retList = new List<UserAbilityInfo>();
        // Matching abilities keep their input order.
        foreach (var one in infoList)
        {
			// UserAbilityInfo.rarityのint値がSSR=4, UR=5でやや直感に不一致なので仕方なくint値で
            if ((int)one.rarity >= (int)rarity)
            {
                retList.Add(one);
            }
        }

        return retList;
    }

    /// <summary>
    /// 能力をフィルター掛けて並び替えをかける
    /// </summary>
    /// <param name="abilities">UserAbilityInfoリスト</param>
    /// <param name="param">AbilitySortParameter</param>
    /// <returns>List<UserAbilityInfo></returns>
    public static List<UserAbilityInfo> FilterAndSortAbilities(List<UserAbilityInfo> abilities, AbilitySortParameter param)
    {
        // Filtering runs first, so the sort only sees abilities that passed the filter settings on
        // param.
        var filteredList = param.Filter(abilities);

        return param.Sort(filteredList);
    }


    /// <summary>
    /// おすすめの並び順で能力リストを取得する
    /// </summary>
    /// <param name="abilities">UserAbilityInfoリスト</param>
	/// <param name="targetParameter">対象パラメータ</param>
	/// <param name="info">キャラクター情報</param>
	/// <param name="userCharacterInfo">ユーザのキャラクター情報（レベルとかその他完凸枠開放レベルとか）</param>
    /// <returns>List<UserAbilityInfo></returns>
	public static List<UserAbilityInfo> RecommendSortAbilities(List<UserAbilityInfo> abilities, GameEnum.Parameter targetParameter, CharacterInfo info, UserCharacterInfo userCharacterInfo)
    {
		// Every parameter except targetParameter is gathered and handed to SetParameterFilter, so
		// the filter is built around that single parameter.
		List<GameEnum.Parameter> ignoreParameterList = new List<GameEnum.Parameter>();
		foreach (GameEnum.Parameter paramType in Enum.GetValues(typeof(GameEnum.Parameter)))
		{
			if (paramType.Equals(targetParameter))
			{
				continue;
			}
			ignoreParameterList.Add(paramType);
		}

		AbilitySortParameter param = new AbilitySortParameter();
		param.sortOrder = AbilitySortParameter.SortOrder.DESC;
		param.SetParameterFilter(ignoreParameterList);
		// The filtered list is ranked in descending order by RecommendSort, which also receives
		// the character and its user state.
		return param.RecommendSort(param.Filter(abilities), info, userCharacterInfo);
	}

    /// <summary>
    /// おすすめの並び順でおすすめキャラに能力リストを装着する
    /// </summary>
    /// <param name="userDeck">ChangeCardDeckDto</param>
	/// <param name="priority">能力が優先的に装着される</param>
    /// <returns>List<UserCharacterAbilityInfo></returns>
	public static List<UserCharacterAbilityInfo> GetCharacterAbilitySet(Home.Card.ChangeCardDeckDto userDeck, bool priority, bool target)
    {
		CharacterInfo characterInfo;
		// abilities serves as the shared pool. Each character's picks are removed from it by
		// abilityId, so later characters cannot receive them.
		List<UserAbilityInfo> abilities = DalnomexDataManager.GetUser().GetUserAbilities();
		List<UserCharacterInfo> targetCharacters = DalnomexDataManager.GetUser().GetUserCharacters();

		// memberPowerOrder maps a pass position to a deck card index; entry i of abilitiesSet is
		// built for card memberPowerOrder[i].
		List<int> memberPowerOrder = Home.Card.DeckRecommendHelper.GetMemberPowerOrder(userDeck);
		List<UserCharacterAbilityInfo> abilitiesSet = new List<UserCharacterAbilityInfo> ();

		// おすすめキャラの装着
		for(int i=0; i < userDeck.cards.Count; i++)
		{
			// Stops at the first empty card slot, so cards after a gap get no entry.
			if(userDeck.cards[i] == null || userDeck.cards[i].main == null)
			{
				break;
			}
			characterInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(userDeck.cards[memberPowerOrder[i]].main.userCharacter.characterId);
			List<UserAbilityInfo> preferenceAbilities = abilities;
			// 相性の良し悪しは優先順位次第
			if(!priority)
			{
				// When priority is false, the first pass only offers abilities whose weapon type
				// matches the character.
				preferenceAbilities = abilities.FindAll((UserAbilityInfo ability) => {
					return ability.weponType == characterInfo.weaponType;
				});
			}
			// All three rankings come from the same pool, taken before this character's picks are
			// removed.
			List<UserAbilityInfo> hlist = RecommendSortAbilities(preferenceAbilities, GameEnum.Parameter.HEALTH, characterInfo, userDeck.cards[memberPowerOrder[i]].main.userCharacter);
			List<UserAbilityInfo> alist = RecommendSortAbilities(preferenceAbilities, GameEnum.Parameter.ATTACK, characterInfo, userDeck.cards[memberPowerOrder[i]].main.userCharacter);
			List<UserAbilityInfo> dlist = RecommendSortAbilities(preferenceAbilities, GameEnum.Parameter.DEFENSE, characterInfo, userDeck.cards[memberPowerOrder[i]].main.userCharacter);

			// Slots 0-1 take the top two HEALTH abilities, 2-3 the top two ATTACK and 4-5 the top
			// two DEFENSE. A ranking with fewer candidates leaves its slots unset.
			List<UserAbilityPositionInfo> aps = new List<UserAbilityPositionInfo> ();
			if(hlist.Count > 0)
			{
				aps.Add(new UserAbilityPositionInfo(hlist[0], 0));
				if(hlist.Count > 1) aps.Add(new UserAbilityPositionInfo(hlist[1], 1));
			}
			if(alist.Count > 0)
			{
				aps.Add(new UserAbilityPositionInfo(alist[0], 2));
				if(alist.Count > 1) aps.Add(new UserAbilityPositionInfo(alist[1], 3));
			}
			if(dlist.Count > 0)
			{
				aps.Add(new UserAbilityPositionInfo(dlist[0], 4));
				if(dlist.Count > 1) aps.Add(new UserAbilityPositionInfo(dlist[1], 5));
			}

			abilitiesSet.Add(new UserCharacterAbilityInfo(characterInfo.characterId, aps));
			aps.ForEach((UserAbilityPositionInfo ab) => {
				abilities.RemoveAll((UserAbilityInfo a) => {
					return a.abilityId.Equals(ab.info.abilityId);
				});
			});
			// Deck characters are removed from targetCharacters, so the later non-deck pass skips
			// them.
			targetCharacters.RemoveAll((UserCharacterInfo chara) => {
				return chara.characterId.Equals(characterInfo.characterId);
			});
		}

		// Second pass for priority false: each card returns its weapon-matched picks to the pool,
		// then picks again from everything left, with no weapon restriction.
		if (!priority)
		{
			// カードへの装着
			for (int i = 0; i < userDeck.cards.Count; i++)
			{
				if (userDeck.cards[i] == null || userDeck.cards[i].main == null)
				{
					break;
				}

				characterInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(userDeck.cards[memberPowerOrder[i]].main.userCharacter.characterId);
				// Entries with a null info or id are not returned to the pool.
				abilitiesSet[i].abilities.ForEach((UserAbilityPositionInfo ability) => {
					if (ability.info != null && ability.info.abilityId != null)
					{
						abilities.Add(ability.info);
					}
				});
				List<UserAbilityInfo> hlist = RecommendSortAbilities(abilities, GameEnum.Parameter.HEALTH, characterInfo, userDeck.cards[memberPowerOrder[i]].main.userCharacter);
				List<UserAbilityInfo> alist = RecommendSortAbilities(abilities, GameEnum.Parameter.ATTACK, characterInfo, userDeck.cards[memberPowerOrder[i]].main.userCharacter);
				List<UserAbilityInfo> dlist = RecommendSortAbilities(abilities, GameEnum.Parameter.DEFENSE, characterInfo, userDeck.cards[memberPowerOrder[i]].main.userCharacter);
				// The earlier picks are replaced outright by the new ranking, then removed from
				// the pool in the same way.
				abilitiesSet[i].abilities = new List<UserAbilityPositionInfo>();
				if (hlist.Count > 0)
				{
					abilitiesSet[i].abilities.Add(new UserAbilityPositionInfo(hlist[0], 0));
					if (hlist.Count > 1) abilitiesSet[i].abilities.Add(new UserAbilityPositionInfo(hlist[1], 1));
				}
				if (alist.Count > 0)
				{
					abilitiesSet[i].abilities.Add(new UserAbilityPositionInfo(alist[0], 2));
					if (alist.Count > 1) abilitiesSet[i].abilities.Add(new UserAbilityPositionInfo(alist[1], 3));
				}
				if (dlist.Count > 0)
				{
					abilitiesSet[i].abilities.Add(new UserAbilityPositionInfo(dlist[0], 4));
					if (dlist.Count > 1) abilitiesSet[i].abilities.Add(new UserAbilityPositionInfo(dlist[1], 5));
				}

				abilitiesSet[i].abilities.ForEach((UserAbilityPositionInfo ab) => {
					abilities.RemoveAll((UserAbilityInfo a) => {
						return a.abilityId.Equals(ab.info.abilityId);
					});
				});
			}
		}

		// 求めたabilitiesSetのorderをデッキの見た目通りにしておく
		List<UserCharacterAbilityInfo> recommendedAbilitiesSet = new List<UserCharacterAbilityInfo>(abilitiesSet);
		// Entry i was built for card memberPowerOrder[i], so it is moved back to that deck
		// position. With order [2,0,1], the entry built first lands at index 2.
		for (int i = 0; i < memberPowerOrder.Count; i++)
		{
			abilitiesSet[memberPowerOrder[i]] = recommendedAbilitiesSet[i];
        }

		// おすすめキャラ含まないキャラ
		if(target){
			// Sorts by intimacy level, highest first, breaking ties by intimacy exp, highest
			// first. Returning 1 when b is larger puts b ahead.
			targetCharacters.Sort (delegate(UserCharacterInfo a, UserCharacterInfo b) { 
				if(b.intimacy.level - a.intimacy.level <= 0) {
					if(b.intimacy.level - a.intimacy.level >= 0) {
						if(b.intimacy.exp - a.intimacy.exp <= 0) {
							if(b.intimacy.exp - a.intimacy.exp >= 0) {
								return 0;
							} else {
								return -1;
							}
						} else {
							return 1;
						}
					} else {
						return -1;
					}
				} else {
					return 1;
				}
			});
			// Each character in that order draws from whatever the pool still holds, so characters
			// with higher intimacy get first choice.
			targetCharacters.ForEach ((UserCharacterInfo userCharacter) => {
				characterInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(userCharacter.characterId);
				List<UserAbilityInfo> hlist = RecommendSortAbilities(abilities, GameEnum.Parameter.HEALTH, characterInfo, userCharacter);
				List<UserAbilityInfo> alist = RecommendSortAbilities(abilities, GameEnum.Parameter.ATTACK, characterInfo, userCharacter);
				List<UserAbilityInfo> dlist = RecommendSortAbilities(abilities, GameEnum.Parameter.DEFENSE, characterInfo, userCharacter);
				List<UserAbilityPositionInfo> aps = new List<UserAbilityPositionInfo> ();
				if(hlist.Count > 0)
				{
					aps.Add(new UserAbilityPositionInfo(hlist[0], 0));
					if(hlist.Count > 1) aps.Add(new UserAbilityPositionInfo(hlist[1], 1));
				}
				if(alist.Count > 0)
				{
					aps.Add(new UserAbilityPositionInfo(alist[0], 2));
					if(alist.Count > 1) aps.Add(new UserAbilityPositionInfo(alist[1], 3));
				}
				if(dlist.Count > 0)
				{
					aps.Add(new UserAbilityPositionInfo(dlist[0], 4));
					if(dlist.Count > 1) aps.Add(new UserAbilityPositionInfo(dlist[1], 5));
				}

				abilitiesSet.Add(new UserCharacterAbilityInfo(characterInfo.characterId, aps));
				aps.ForEach((UserAbilityPositionInfo ab) => {
					abilities.RemoveAll((UserAbilityInfo a) => {
						return a.abilityId.Equals(ab.info.abilityId);
					});
				});
			});
		}

		return abilitiesSet;
    }

    /// <summary>
    /// サブ効果パラメータの順番の取得
    /// </summary>
    /// <param name="param">パラメータ</param>
    /// <returns>int</returns>
    public static int GetSubEffectOrder(GameEnum.Parameter param)
    {
        // SPEED, ACCURACY, AGILITY and CRITICAL_RATE get ranks 0 to 3; every other parameter
        // shares rank 4.
        switch (param)
        {
            case GameEnum.Parameter.SPEED:
                return 0;
            case GameEnum.Parameter.ACCURACY:
                return 1;
            case GameEnum.Parameter.AGILITY:
                return 2;
            case GameEnum.Parameter.CRITICAL_RATE:
                return 3;
            default:
                return 4;
        }
    }

	/// <summary>
	/// 能力変更のindexポジションとAbilityPositionDtoのポジション名の変換
	/// </summary>
	/// <param name="index">0-5のindex</param>
	/// <returns>"ability0"-"ability5"の文字列</returns>
    public static string GetSetPositionName(int index)
    {
        // Any index outside 0-5 yields null.
        switch (index)
        {
            case 0:
                return "ability0";
            case 1:
                return "ability1";
            case 2:
                return "ability2";
            case 3:
                return "ability3";
            case 4:
                return "ability4";
            case 5:
                return "ability5";
            default:
                return null;
        }
    }

    /// <summary>
    /// 能力変更のindexポジションとIDから能力の変更Dtoを作る
    /// </summary>
	/// <param name="index">0-5のindex</param>
	/// <param name="id">ユーザーの能力のID</param>
    /// <returns>AbilitySetAbilitiesDto</returns>
    public static AbilitySetAbilitiesDto GetAbilitySetAbilitiesDto(int index, string id)
    {
		AbilitySetAbilitiesDto dto = new AbilitySetAbilitiesDto ();
		// An index outside 0-5 leaves the position null in the request.
		dto.position = GetSetPositionName(index);
		dto.user_ability_id = id;
        return dto;
    }


    /// <summary>
	/// 能力強化のレスポンスから演出を行う
    /// </summary>
    /// <param name="window">AbilityEnhanceWindow</param>
    /// <param name="manager">HomeSceneManager</param>
	/// <param name="abilityId">強化する能力ID</param>
	/// <param name="onSuccess">int</param>
	/// <param name="onConnectionEnd">int</param>
	/// <returns>IEnumerator</returns>
    public static IEnumerator EnhanceWindowCoroutine(Home.AbilityEnhanceWindow window, Home.HomeSceneManager manager, string abilityId, Action<bool> onSuccess, Action onConnectionEnd)
    {
		// Buttons are disabled for the whole request and presentation, and are only re-enabled at
		// the end of the success path.
		window.ButtonDisable();
		TalsaRa.SoundManager.StopVoice();
		TalsaRa.SoundManager.PlayAssetVoice(DalnomexResourceDefine.Voice.DALNOMEX_ABILITY_START);
		AbilityEnhanceResponseDto responseDto = null;
		// The callback returns false on a null response; otherwise it updates checked missions and
		// captures the response for use after the yield.
		var connection = new AbilityEnhanceConnection(abilityId, delegate(AbilityEnhanceResponseDto dto, MissionCheckResponseDto dto2) {
			if (dto == null)
			{
				return false;
			}

			manager.missionHelper.UpdateCheckedMission(dto2, true);

			responseDto = dto;
			return true;
		});
		// Waits until the connection finishes.
		yield return connection;
		// onConnectionEnd runs whether or not a response was captured.
		if (onConnectionEnd != null)
		{
			onConnectionEnd ();
		}
		// The result presentation runs only when the callback stored a response.
		if (responseDto != null)
		{
			var resultType = EnhanceResultType.SUCCESS; 
			// A great success takes precedence; otherwise a level change counts as a level-up. For
			// example, before 3 and after 4 gives SUCCESS_LV_UP.
			if (responseDto.great_success)
            {
                resultType = EnhanceResultType.GREAT_SUCCESS;
            }
            else if (responseDto.before.level != responseDto.after.level)
            {
                resultType = EnhanceResultType.SUCCESS_LV_UP;
            }

			// The ability is read again from user data after the request, and that value feeds the
			// window updates below.
			var newinfo = DalnomexDataManager.GetUser().GetUserAbility(abilityId);
            // Max level is judged from the response's after level, not from the stored ability.
            bool isLevelMax = responseDto.after.level == GameDefine.ABILITY_LV_MAX;

            PlayEnhanceResultAnim (resultType, window);
			TalsaRa.SoundManager.PlaySE (DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.SEAL_UP);
			// The result animation and sound get 1.6 seconds before the voice, which then gets 1.3
			// seconds before the gauge starts.
			yield return new UnityEngine.WaitForSeconds(1.6f);

            PlayEnhanceResultVoice(resultType);
            yield return new UnityEngine.WaitForSeconds(1.3f);

			// The first argument is true for a level-up or a great success. The completion
			// callback updates the window and then reports whether max level was reached.
			window.PlayGaugeAnimation (resultType != EnhanceResultType.SUCCESS,
                                            () =>
                                            {
                                                if (isLevelMax)
                                                {
                                                    window.SetLevelMax(newinfo);
                                                }
                                                else
                                                {
                                                    window.SetAbility(newinfo);
                                                }

                                                if (onSuccess != null)
                                                {
                                                    onSuccess(isLevelMax);
                                                }
                                            });
			// Plain success waits 0.8 seconds and other results wait 1.8 seconds, then the buttons
			// are checked and re-enabled.
			if (resultType == EnhanceResultType.SUCCESS)
			{
				yield return new UnityEngine.WaitForSeconds (0.8f);
			}
			else
			{
				yield return new UnityEngine.WaitForSeconds (1.8f);
			}
			window.CheckAndButtonEnabled (newinfo);
			window.PlaySubAbilityAnimation ();
		}
    }

    /// <summary>
	/// 能力強化の結果の演出
    /// </summary>
	/// <param name="resultType">EnhanceResultType</param>
    /// <param name="window">AbilityEnhanceWindow</param>
	private static void PlayEnhanceResultAnim(EnhanceResultType resultType, Home.AbilityEnhanceWindow window)
    {
        // Chooses one window animation per result type.
        switch (resultType)
        {
            case EnhanceResultType.SUCCESS:
                window.PlaySuccessAnimation();
                break;
            case EnhanceResultType.SUCCESS_LV_UP:
                window.PlaySuccessLvUpAnimation();
                break;
            case EnhanceResultType.GREAT_SUCCESS:
                window.PlayGreatSuccessAnimation();
                break;
        }
    }

    /// <summary>
    /// 能力強化の効果音を鳴らす
    /// </summary>
	/// <param name="resultType">EnhanceResultType</param>
	private static void PlayEnhanceResultVoice(EnhanceResultType resultType)
    {
        // Chooses one voice clip per result type.
        switch (resultType)
        {
            case EnhanceResultType.SUCCESS:
                TalsaRa.SoundManager.PlayAssetVoice(DalnomexResourceDefine.Voice.DALNOMEX_ABILITY_SUCCESS);
                break;
            case EnhanceResultType.SUCCESS_LV_UP:
                TalsaRa.SoundManager.PlayAssetVoice(DalnomexResourceDefine.Voice.DALNOMEX_ABILITY_SUCCESS_LV_UP);
                break;
            case EnhanceResultType.GREAT_SUCCESS:
                TalsaRa.SoundManager.PlayAssetVoice(DalnomexResourceDefine.Voice.DALNOMEX_ABILITY_GREAT_SUCCESS);
                break;
        }
    }

    /// <summary>
    /// 能力強化の結果
    /// </summary>
    private enum EnhanceResultType
    {
        /// <summary>
        /// These are the three outcomes that EnhanceWindowCoroutine derives from a captured
        /// response.
        /// </summary>
        SUCCESS,          // 成功
        SUCCESS_LV_UP,    // 成功(レベルアップ)
        GREAT_SUCCESS,    // 大成功
    }
}
