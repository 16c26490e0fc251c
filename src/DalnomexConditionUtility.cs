/*
 * Decides whether a server-sent ConditionDto is met by the current player and clock. The
 * ConditionDto overload runs one overload per condition kind in a fixed order and stops at the
 * first that fails, so a null DTO or a null sub-array passes. Each per-kind overload reads live
 * state from DalnomexDataManager (user, time info, mission list, end content). Within an array
 * every entry must hold, except in the dress check, where any one match is enough. The
 * character-aware overload adds that dress check on top, and the Has… extensions only report
 * whether a kind of condition is present and non-empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TalsaRa;
using Dalnomex.Api;
using Network;

public static class DalnomexConditionUtility
{
	/// <summary>
	/// Null means no restriction and passes. Sub-conditions are ANDed in the order below; dress is
	/// not checked here, only in the overload that takes a character id.
	/// </summary>
	public static bool CheckCondition( ConditionDto condition )
	{
		if ( condition == null ) {
			return true;
		}

		if ( !CheckCondition( condition.time ) ) {
			return false;
		}
		if ( !CheckCondition( condition.day_term ) ) {
			return false;
		}
		if ( !CheckCondition( condition.rank ) ) {
			return false;
		}
		if ( !CheckCondition( condition.point ) ) {
			return false;
		}
		if ( !CheckCondition( condition.play_days ) ) {
			return false;
		}
		if ( !CheckCondition( condition.day_of_week ) ) {
			return false;
		}
		if ( !CheckCondition( condition.year_month ) ) {
			return false;
		}
		if ( !CheckCondition( condition.stage_cleared ) ) {
			return false;
		}
		if ( !CheckCondition( condition.stage_not_cleared ) ) {
			return false;
		}
		if ( !CheckCondition( condition.intimacy ) ) {
			return false;
		}
		if ( !CheckCondition( condition.mission ) ) {
			return false;
		}
		if ( !CheckCondition( condition.gacha_limit ) ) {
			return false;
		}
		if ( !CheckCondition( condition.voice ) ) {
			return false;
		}
		if ( !CheckCondition( condition.tower_stage_cleared ) ) {
			return false;
		}
		if ( !CheckCondition( condition.ec_mission_cleared ) ) {
			return false;
		}
		if ( !CheckCondition( condition.month_day ) ) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Each time entry must contain the current time according to TimeInfo.IsTargetInside; a null
	/// or empty array passes.
	/// </summary>
	public static bool CheckCondition( ConditionTimeResponseData[] conditions )
	{
		if ( conditions != null ) {
			foreach ( ConditionTimeResponseData condition in conditions ) {
				if ( !DalnomexDataManager.GetTimeInfo().IsTargetInside(condition) ) {
					return false;
				}
			}
		}
		return true;
	}

	public static bool CheckCondition( ConditionDayTermResponseData[] conditions )
	{
		if ( conditions != null ) {
			// The current day term is read once before the loop, so every entry compares against
			// the same value.
			var term = GameDefine.GetDayTerm();

			foreach ( ConditionDayTermResponseData condition in conditions ) {
				// An entry passes when any element of its list carries the current day term, so an
				// entry with an empty list fails.
				if ( Array.Exists( condition.list, ( element ) => ( term == element.day_term ) ) == false ) {
					return false;
				}
			}
		}
		return true;
	}

	public static bool CheckCondition( ConditionRankResponseData[] conditions )
	{
		if ( conditions != null ) {
			// The user's level is the value compared as rank here.
			int rank = DalnomexDataManager.GetUser().level;

			foreach ( ConditionRankResponseData condition in conditions ) {
				// A bound of zero or less counts as absent. Example: min 10, max 0 with level 12
				// passes; min 10, max 20 with level 25 fails on the max test.
				if ( condition.min > 0 && rank < condition.min ) return false;
				if ( condition.max > 0 && rank > condition.max ) return false;
			}
		}
		return true;
	}

	public static bool CheckCondition( ConditionPointResponseData[] conditions )
	{
		if ( conditions != null ) {
			foreach ( ConditionPointResponseData condition in conditions ) {
				// Only BP, LUNA and STAMINA (minimum only) and the three login counters (minimum
				// plus optional maximum) are compared; the other listed types, and any type not
				// listed, pass.
				switch ( condition.type )
				{
				case GameEnum.PointType.BP:
					{
						int bp = DalnomexDataManager.GetUser().bpCount;
						if ( bp < condition.min ) return false;
					}
					break;
				case GameEnum.PointType.LUNA:
					{
						int luna = DalnomexDataManager.GetUser().luna;
						if ( luna < condition.min ) return false;
					}
					break;
				case GameEnum.PointType.STAMINA:
					{
						int stamina = DalnomexDataManager.GetUser().lifeCount;
						if ( stamina < condition.min ) return false;
					}
					break;
				case GameEnum.PointType.EXP:
					break;
				case GameEnum.PointType.RANK:
					break;
				case GameEnum.PointType.CARD_LIMIT:
					break;
				case GameEnum.PointType.FOLLOW_LIMIT:
					break;
				case GameEnum.PointType.TRAINING_LIMIT:
					break;
				case GameEnum.PointType.SUPPORT:
					break;
				case GameEnum.PointType.login:
					{
						Network.UserAccessInfo access = DalnomexDataManager.GetUser().GetUserAccess();
						if ( access.login < condition.min ) return false;
						// A max of 0 means no upper bound. Example: min 3, max 5 with 6 logins
						// fails, while 4 logins passes.
						if ( condition.max != 0) {
							if ( condition.max < access.login) return false;
						}
					}
					break;
				case GameEnum.PointType.LOGIN_INTERVAL:
					{
						Network.UserAccessInfo access = DalnomexDataManager.GetUser().GetUserAccess();
						if (access.loginInterval < condition.min) return false;
						if (condition.max != 0) {
							if (condition.max < access.loginInterval) return false;
						}
					}
					break;
				case GameEnum.PointType.login_continuous:
					{
						Network.UserAccessInfo access = DalnomexDataManager.GetUser().GetUserAccess();
						if (access.loginContinuous < condition.min) return false;
						if (condition.max != 0) {
							if (condition.max < access.loginContinuous) return false;
						}
					}
					break;
				}
			}
		}
		return true;
	}

	public static bool CheckCondition( ConditionPlayDaysResponseData[] conditions )
	{
		if ( conditions != null ) {
		}
		return true;
	}

	public static bool CheckCondition( ConditionDayOfWeekResponseData[] conditions )
	{
		if ( conditions != null ) {
			// The day of week is taken in JST from TimeInfo.Now and cast to int, so it follows
			// System.DayOfWeek: Sunday is 0 through Saturday 6.
			int dayOfWeek = (int)(TimeUtility.ConvertUnixToJST(DalnomexDataManager.GetTimeInfo().Now).DayOfWeek);

			foreach ( ConditionDayOfWeekResponseData condition in conditions ) {
				// Each entry must list today's number; the array is copied to a List only to use
				// Contains.
				if ( new List<int>( condition.day_of_week ).Contains( dayOfWeek ) == false ) {
					return false;
				}
			}
		}
		return true;
	}

	public static bool CheckCondition( ConditionYearMonthResponseData[] conditions )
	{
		if ( conditions != null ) {
			// A year or month of zero or below acts as a wildcard. Example: year 0, month 12
			// matches any December in JST.
			DateTime date = TimeUtility.ConvertUnixToJST( DalnomexDataManager.GetTimeInfo().Now );

			foreach ( ConditionYearMonthResponseData condition in conditions ) {
				if ( condition.year > 0 ) {
					if ( condition.year != date.Year ) {
						return false;
					}
				}
				if ( condition.month > 0 ) {
					if ( condition.month != date.Month ) {
						return false;
					}
				}
			}
		}
		return true;
	}

	public static bool CheckCondition( ConditionCharacterResponseData[] conditions )
	{
		if ( conditions != null ) {
			foreach ( ConditionCharacterResponseData condition in conditions ) {
				// Every listed character must be owned by the user.
				if ( DalnomexDataManager.GetUser().HasCharacter( condition.character_id ) == false ) {
					return false;
				}
			}
		}
		return true;
	}

	public static bool CheckCondition( ConditionStageClearedResponseData[] conditions )
	{
		if ( conditions != null ) {
			foreach ( ConditionStageClearedResponseData condition in conditions ) {
				UserStageInfo stageInfo = DalnomexDataManager.GetUser().GetUserStage( condition.stage_id );
				
				// A stage missing from user data is logged and skipped, so it does not block the
				// condition.
				if ( stageInfo == null ) {
					Debug.LogWarning ( "Stage Not Found:" + condition.stage_id );
					continue;
				}
				// Any status other than CLEAR fails.
				if ( stageInfo.status != GameEnum.UserStageStatusType.CLEAR ) {
					return false;
				}
			}
		}
		return true;
	}

	public static bool CheckCondition( ConditionStageNotClearedResponseData[] conditions )
	{
		if ( conditions != null ) {
			foreach ( ConditionStageNotClearedResponseData condition in conditions ) {
				UserStageInfo stageInfo = DalnomexDataManager.GetUser().GetUserStage( condition.stage_id );
				
				// Here a missing stage counts as not cleared and passes without a log; only a
				// stage recorded as CLEAR fails.
				if ( stageInfo == null ) {
					continue;
				}
				if ( stageInfo.status == GameEnum.UserStageStatusType.CLEAR ) {
					return false;
				}
			}
		}
		return true;
	}

	public static bool CheckCondition( ConditionIntimacyResponseData[] conditions )
	{
		if ( conditions != null ) {
			foreach ( ConditionIntimacyResponseData condition in conditions ) {
				var info = DalnomexDataManager.GetUser().GetUserCharacter( condition.character_id );
				// An unowned character fails outright rather than being skipped.
				if ( info == null ) {
					return false;
				}
				// The character's intimacy level must be at least the required level.
				if ( info.intimacy.level < condition.level ) {
					return false;
				}
			}
		}
		return true;
	}

	public static bool CheckCondition( ConditionMissionResponseData[] conditions )
	{
		if ( conditions != null ) {
			MissionListInfo missionList = DalnomexDataManager.GetMissionListInfo();

			// When conditions are present but no mission list is loaded, the check fails.
			if ( missionList == null ) {
				return false;
			}

			foreach ( ConditionMissionResponseData condition in conditions ) {
				MissionListDetailInfo missionInfo = missionList.GetMission( condition.mission_id );
				// A mission that is absent from the list or not yet complete fails.
				if ( missionInfo == null || missionInfo.progressComplete == false ) {
					return false;
				}
			}
		}
		return true;
	}

	public static bool CheckCondition( ConditionGachaLimitResponseData[] conditions )
	{
		if ( conditions != null ) {
		}
		return true;
	}

	public static bool CheckCondition( ConditionVoiceResponseData[] conditions )
	{
		if ( conditions != null ) {
			UserVoiceInfo userVoice = DalnomexDataManager.GetUser().GetUserVoice();
			// Missing voice data fails whenever a voice condition array is given, even an empty
			// one.
			if ( userVoice == null || userVoice.voices == null ) {
				return false;
			}
			foreach ( ConditionVoiceResponseData condition in conditions ) {
				if ( userVoice.voices.Contains( condition.voice_id ) == false ) {
					return false;
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// Runs the general check first and then the dress check for the given character; both must
	/// pass.
	/// </summary>
	public static bool CheckCondition( ConditionDto condition, string characterId )
	{
		if ( !CheckCondition( condition ) ) {
			return false;
		}
		
		
		if ( condition != null && !CheckDressCondition ( condition.dress, characterId ) ) {
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Unlike the other checks, this is an OR across entries: the first dress id found among the
	/// character's dresses passes. A non-null array fails if the character is unowned, has no
	/// dresses, or matches none, and an empty array also fails.
	/// </summary>
	public static bool CheckDressCondition( ConditionDressResponseData[] conditions, string characterId )
	{
		if ( conditions != null ) {
			UserCharacterInfo characterInfo = DalnomexDataManager.GetUser().GetUserCharacter( characterId );
			if ( characterInfo != null && characterInfo.dresses != null ) {
				for ( int i = 0; i < conditions.Length; i++ ) {
					ConditionDressResponseData condition = conditions[ i ];
					// The dresses dictionary is searched by value, not by key, so dress ids are
					// expected among its values.
					if ( characterInfo.dresses.ContainsValue( condition.dress_id ) ) {
						return true;
					}
				}
			}
			return false;
		}
		return true;
	}

	public static bool CheckCondition( ConditionTowerStageClearedResponseData[] conditions )
	{
		if ( conditions != null ) {
			foreach ( ConditionTowerStageClearedResponseData condition in conditions ) {
				// Same rule as the stage-cleared check: tower stages are looked up in the same
				// user stage store, and missing ones are logged and skipped.
				UserStageInfo stageInfo = DalnomexDataManager.GetUser().GetUserStage( condition.stage_id );
				
				if ( stageInfo == null ) {
					Debug.LogWarning ( "Stage Not Found:" + condition.stage_id );
					continue;
				}
				if ( stageInfo.status != GameEnum.UserStageStatusType.CLEAR ) {
					return false;
				}
			}
		}
		return true;
	}

	public static bool CheckCondition( ConditionEcMissionClearedResponseData[] conditions )
	{
		if ( conditions != null ) {
			EndContentData content = DalnomexDataManager.GetEndContentData();
			foreach ( ConditionEcMissionClearedResponseData condition in conditions ) {
				// Entries without ids are skipped; every listed id must be cleared according to
				// the end content data.
				if ( condition.ec_mission_ids == null ) {
					continue;
				}
				foreach ( string missionId in condition.ec_mission_ids ) {
					if ( content.CheckClearMission( missionId ) == false ) {
						return false;
					}
				}
			}
		}
		return true;
	}
	
	public static bool CheckCondition( ConditionMonthDayResponseData[] conditions )
	{
		if ( conditions != null ) {
			// The year comes from TimeInfo.Now converted to UTC. It is combined with each entry's
			// month, day and time to build the start and end through GetUnixTime.
			DateTime date = TimeUtility.ConvertUnixToUTC( DalnomexDataManager.GetTimeInfo().Now );
			Network.TimeInfo timeInfo = DalnomexDataManager.GetTimeInfo();
			
			for ( int i = 0; i < conditions.Length; i++ ) {
				ulong start = timeInfo.GetUnixTime( date.Year , conditions[i].start_month.month , conditions[i].start_month.day , conditions[i].start_month.hour , conditions[i].start_month.minute , conditions[i].start_month.second );
				ulong end = timeInfo.GetUnixTime( date.Year , conditions[i].end_month.month , conditions[i].end_month.day , conditions[i].end_month.hour , conditions[i].end_month.minute , conditions[i].end_month.second );
				
				// When start is after end, the window wraps past the year boundary, so the result
				// is the negation of being inside end..start. Example: start Dec 20 and end Jan 10
				// give start > end; on Jan 5 the time is not inside Jan 10..Dec 20, so the check
				// passes.
				if( start <= end ){
					return DalnomexDataManager.GetTimeInfo().IsTargetInside( start , end );
				}else{
					return !DalnomexDataManager.GetTimeInfo().IsTargetInside( end , start );
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Each presence helper is true only when the DTO and that array are non-null and the array has
	/// at least one entry. This lets callers tell a real restriction apart from an absent or empty
	/// one.
	/// </summary>
	public static bool HasTimeCondition( this ConditionDto conditions )
	{
		return conditions != null && conditions.time != null && conditions.time.Length > 0;
	}

	public static bool HasDayOfWeekCondition( this ConditionDto conditions )
	{
		return conditions != null && conditions.day_of_week != null && conditions.day_of_week.Length > 0;
	}

	public static bool HasStageClearedCondition( this ConditionDto conditions )
	{
		return conditions != null && conditions.stage_cleared != null && conditions.stage_cleared.Length > 0;
	}

	public static bool HasStageNotClearedCondition( this ConditionDto conditions )
	{
		return conditions != null && conditions.stage_not_cleared != null && conditions.stage_not_cleared.Length > 0; 
	}
}
