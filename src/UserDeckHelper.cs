/*
 * Computes deck stats from a main card and its supporting cards, and converts deck edits into
 * request DTOs. CalcTotalParameter adds a share of each sub card's health, attack and defense to
 * the main card's stats. CalcParameter then reports that total along with the part it adds beyond
 * the main card.
 */
using System;
using Dalnomex.Api;
using Network;
using System.Collections.Generic;
using UnityEngine;

public static class UserDeckHelper
{
	public static ParameterInfo CalcTotalParameter(UserCardInfo main, List<UserCardInfo> sub, bool ability = false)
	{
		if (main == null) { return null; }

		var ret = main.GetParameter(ability);

		if (sub != null)
		{
			foreach (var info in sub)
			{
				if (info == null) { continue; }

				// Each sub card contributes DECK_SUB_BASE of its stats, raised by DECK_SUB_BASE
				// times DECK_SUB_WEAPON_BONUS when its character's weapon type matches the main
				// card's.
				var rate = GameDefine.DECK_SUB_BASE + (main.masterCard.character.weaponType != info.masterCard.character.weaponType ? 0 : GameDefine.DECK_SUB_BASE * GameDefine.DECK_SUB_WEAPON_BONUS);
				// 武器によるサポートキャラの能力差分を計算し、合計値に加算する
				
				// サポートキャラクターのパラメータを取得（falseを指定）
				var infoParameter = info.GetParameter(false);
								
				// Each product is rounded up before it is added, so a share of 10.1 adds 11; only
				// health, attack and defense change.
				ret.SetHP(ret.health + Mathf.CeilToInt(infoParameter.health * rate));
				ret.SetAttack(ret.attack + Mathf.CeilToInt(infoParameter.attack * rate));
				ret.SetDefense(ret.defense + Mathf.CeilToInt(infoParameter.defense * rate));
			}
		}

		return new ParameterInfo(ret); // 値コピー
	}

	/// <summary> 編成に関するパラメータ計算(トータルパラメータ、編成効果によるパラメータUpの2つ) </summary>
	public static Tuple<ParameterInfo, ParameterInfo> CalcParameter(UserDeckContentInfo deck)
	{
		if (deck == null) { return new Tuple<ParameterInfo, ParameterInfo>(null, null); }

		var mainCardParameter = deck.MainCardParameter();
		var totalParameter = deck.CalcTotalParameter();
		// The deck effect is the total minus the main card's own stats.
		var deckEffectParameter = GetAdditionalParameter(mainCardParameter, totalParameter);

		return new Tuple<ParameterInfo, ParameterInfo>(totalParameter, deckEffectParameter);
	}

	/// <summary> 編成に関するパラメータ計算(トータルパラメータ、編成効果によるパラメータUpの2つ) </summary>
	public static Tuple<ParameterInfo, ParameterInfo> CalcParameter(Home.Card.ChangeCardDeckContentDto deck)
	{
		if (deck == null) { return new Tuple<ParameterInfo, ParameterInfo>(null, null); }

		var mainCardParameter = deck.MainCardParameter();
		var totalParameter = deck.CalcTotalParameter();
		var deckEffectParameter = GetAdditionalParameter(mainCardParameter, totalParameter);

		return new Tuple<ParameterInfo, ParameterInfo>(totalParameter, deckEffectParameter);
	}

	private static ParameterInfo GetAdditionalParameter(ParameterInfo mainParameter, ParameterInfo totalParameter)
	{
		// Subtracts field by field, e.g. a total attack of 150 and a main attack of 120 give 30.
		return new ParameterInfo(
			totalParameter.health - mainParameter.health
			, totalParameter.attack - mainParameter.attack
			, totalParameter.defense - mainParameter.defense
			, totalParameter.speed - mainParameter.speed
			, totalParameter.criticalRate - mainParameter.criticalRate
			, totalParameter.agility - mainParameter.agility
			, totalParameter.accuracy - mainParameter.accuracy);
	}

	/// <summary>
	/// 編成情報を、編成変更API用DTOに変換する
	/// </summary>
	public static List<DeckSetCardsDto> ConvertDeckDto(Home.Card.ChangeCardDeckDto deckDto)
	{
		var cardsRequestParam = new List<DeckSetCardsDto>();
		foreach (var deck in deckDto.cards)
		{
			// Slots with no main card are skipped, as are sub entries that are null or have an
			// empty ID, so the request lists only filled cards.
			if (deck == null || deck.main == null) { continue; }
			var param = new DeckSetCardsDto();
			param.main = deck.main.id;
			param.sub = new List<string>();
			foreach (var sub in deck.sub)
			{
				if (sub == null || string.IsNullOrEmpty(sub.id)) { continue; }
				param.sub.Add(sub.id);
			}
			cardsRequestParam.Add(param);
		}
		return cardsRequestParam;
	}
}
