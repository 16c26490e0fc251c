/*
 * Builds the view of a supporter, with its user details, main card and sub cards, from either the
 * supporter list response or a quest end response. Only the list constructor fills sub cards and
 * computes totalParameter and additionalParameter. The quest end constructor takes the status from
 * its caller, leaves both parameters null and sub cards empty, and keeps the user status at its
 * default.
 */
using UnityEngine;
using Dalnomex.Api;
using System.Collections.Generic;
namespace Network
{
	public class SupporterInfo
	{
		public SupporterInfo (SupporterListSupportersResponseData dto)
		{
			type = dto.status;
			user = new SupporterUserInfo (dto);
			mainCard = new UserCardInfo (dto.card.main);

			subCards = new List<UserCardInfo> ();

			averageLevel = dto.average_level;

			// A null sub list leaves subCards empty, and the empty list is what CalcTotalParameter
			// below then receives.
			if (dto.card.sub != null) {
				foreach (SupporterListSupportersCardSubResponseData subData in dto.card.sub) {
					subCards.Add (new UserCardInfo (subData));
				}
			}

			// UIPartyDetail.ParameterInfoのtotalParameterはAbility加算前は純粋なScriptableParamater加算なので加算できない。Abilityを加算してから加算する。
			ParameterInfo baseCalcTotalParameter = UserDeckHelper.CalcTotalParameter (mainCard, subCards, false);
			SupporterListSupportersCardMainParameterResponseData baseMainCardParameter = dto.card.main.parameter;
			// Only the main card's ability values are added. Example: a base total attack of 500
			// and a main ability attack of 40 give a total attack of 540.
			totalParameter = new ParameterInfo (
				baseCalcTotalParameter.health + dto.card.main.ability_parameter.health,
                baseCalcTotalParameter.attack + dto.card.main.ability_parameter.attack,
                baseCalcTotalParameter.defense + dto.card.main.ability_parameter.defense,
                baseCalcTotalParameter.speed + dto.card.main.ability_parameter.speed,
                baseCalcTotalParameter.criticalRate + dto.card.main.ability_parameter.critical_rate,
                baseCalcTotalParameter.agility + dto.card.main.ability_parameter.agility,
                baseCalcTotalParameter.accuracy + dto.card.main.ability_parameter.accuracy);
			// additionalParameter is what the total adds over the main card's own parameter: with
			// total attack 540 and main card attack 300, it is 240.
			additionalParameter = new ParameterInfo (
				totalParameter.health - baseMainCardParameter.health,
				totalParameter.attack - baseMainCardParameter.attack,
				totalParameter.defense - baseMainCardParameter.defense,
				totalParameter.speed - baseMainCardParameter.speed,
                totalParameter.criticalRate - baseMainCardParameter.critical_rate,
                totalParameter.agility - baseMainCardParameter.agility,
				totalParameter.accuracy - baseMainCardParameter.accuracy);
		}

		/// <summary>
		/// Here totalParameter and additionalParameter are never set, so they read as null.
		/// </summary>
		public SupporterInfo (QuestEndSupporterResponseData dto, GameEnum.SupporterStatus status)
		{
			type = status;
			user = new SupporterUserInfo (dto);
			mainCard = new UserCardInfo (dto.card.main);
			subCards = new List<UserCardInfo> ();
			averageLevel = dto.average_level;
		}

		public GameEnum.SupporterStatus type { get; private set; }
		public SupporterUserInfo user{ get; private set; }
		public UserCardInfo mainCard{ get; private set; }
		public List<UserCardInfo> subCards{ get; private set; }

		public ParameterInfo totalParameter { get; private set; }
		public ParameterInfo additionalParameter { get; private set; }
		public int averageLevel{ get; private set; }
	}

	public class SupporterUserInfo
	{
		public SupporterUserInfo (SupporterListSupportersResponseData dto)
		{
			name = dto.name;
			userId = dto.user_id;
			rank = dto.rank;
			access = dto.access;
			gradeId = dto.grade_id;
			status = dto.status;
		}

		/// <summary>
		/// status is not set here and keeps its default value; the owning SupporterInfo carries the
		/// status passed by the caller.
		/// </summary>
		public SupporterUserInfo (QuestEndSupporterResponseData dto)
		{
			name = dto.name;
			userId = dto.user_id;
			rank = dto.rank;
			access = dto.access;
			gradeId = dto.grade_id;
		}
		
		public string name { get; private set; }

		public string userId { get; private set; }

		public int rank{ get; private set; }

		public ulong access{ get; private set; }

		public string gradeId{ get; private set; }

		public GameEnum.SupporterStatus status { get; private set; }
	}
}
