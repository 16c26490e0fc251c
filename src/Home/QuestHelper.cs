/*
 * Static quest-selection queries over master and user data: whether every stage of an area at one
 * difficulty is cleared and how many are, whether an area or stage meets its unlock conditions,
 * the text to show while it is locked, the support points for a supporter status, and the
 * attribute icon display. The area queries take the area's stage id list for the difficulty and
 * look up each stage's user record.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using GameEnum;
using Network;

namespace Home
{
	public static class QuestHelper
	{
		const Difficulty CHECK_DIFFICULTY = Difficulty.NORMAL;

		/// <summary>
		/// Looks up the area in master data and passes it on; a null result returns false in the
		/// overload below.
		/// </summary>
		public static bool IsAllStageClear( string areaId, GameEnum.Difficulty difficulty )
		{
			return IsAllStageClear( DalnomexDataManager.GetMaster().GetAreaInfo( areaId ), difficulty );
		}

		/// <summary>エリア内の全クエスト クリア判定</summary>
		public static bool IsAllStageClear( AreaInfo area, GameEnum.Difficulty difficulty )
		{
			if( area == null )
			{
				return false;
			}

			List<string> stageIds = null;
			// An area with no stage list for this difficulty counts as not cleared.
			if( !area.stageIds.TryGetValue( difficulty, out stageIds ) )
			{
				return false;
			}

			foreach( var stageId in stageIds )
			{
				var stage = DalnomexDataManager.GetUser().GetUserStage( stageId );
				// A stage with no user record counts as uncleared, and the first uncleared stage
				// returns false; an empty stage list returns true.
				if( stage == null || stage.status != UserStageStatusType.CLEAR )
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>エリア内の全クエスト クリア数</summary>
		public static int GetClearStageCount( AreaInfo area, GameEnum.Difficulty difficulty )
		{
			List<string> stageIds = null;
			if( !area.stageIds.TryGetValue( difficulty, out stageIds ) )
			{
				// Returns -1 so that a missing difficulty differs from zero clears; with three
				// stages of which two are cleared, the result is 2.
				return -1;
			}

			var clearStageCount = 0;

			foreach( var stageId in stageIds )
			{
				var stage = DalnomexDataManager.GetUser().GetUserStage( stageId );
				if( stage != null && stage.status == UserStageStatusType.CLEAR )
				{
					clearStageCount++;
				}
			}

			return clearStageCount;
		}

		/// <summary>挑戦可能なエリアか判定</summary>
		static bool CheckChallengeableArea( string areaId )
		{
			return CheckChallengeableArea( DalnomexDataManager.GetMaster().GetAreaInfo( areaId ) );
		}

		/// <summary>挑戦可能なエリアか判定</summary>
		static bool CheckChallengeableArea( AreaInfo area )
		{
			if( area == null )
			{
				return false;
			}

			// An area without conditions is challengeable; otherwise the condition utility
			// decides.
			return area == null || area.conditions == null
				|| DalnomexConditionUtility.CheckCondition( area.conditions );
		}

		/// <summary>挑戦可能なステージか判定</summary>
		static bool CheckChallengeableStage( string stageId )
		{
			return CheckChallengeableStage( DalnomexDataManager.GetMaster().GetStageInfo( stageId ) );
		}

		/// <summary>挑戦可能なステージか判定</summary>
		static bool CheckChallengeableStage( StageInfo stage )
		{
			if( stage == null )
			{
				return false;
			}

			// A stage without conditions is challengeable; otherwise the condition utility
			// decides.
			return stage == null || stage.conditions == null
				|| DalnomexConditionUtility.CheckCondition( stage.conditions );
		}

		/// <summary>サポート種別に応じたサポートポイントを取得</summary>
		public static int GetSupportPoint( GameEnum.SupporterStatus type )
		{
			switch( type )
			{
			case SupporterStatus.FRIEND: return GameDefine.REWARD_SUPPORTPT_FRIEND;
			case SupporterStatus.FOLLOW: return GameDefine.REWARD_SUPPORTPT_FOLLOW;
			case SupporterStatus.FOLLOWER: return GameDefine.REWARD_SUPPORTPT_FOLLOWER;
			case SupporterStatus.UNRELATED: return GameDefine.REWARD_SUPPORTPT_UNRELATED;
			case SupporterStatus.BOT: return GameDefine.REWARD_SUPPORTPT_BOT;
			// Any status not listed gets the bot point value.
			default: return GameDefine.REWARD_SUPPORTPT_BOT;
			}
		}

		/// <summary>
		/// Returns null for zero, one or five attributes; for any other count it returns an already
		/// playing sequence that loops forever.
		/// </summary>
		public static Sequence CreateAttrIconAnimation( UISprite attrIcon, List<Attribute> attrs )
		{

			Sequence attrSeq = null;

			// 属性マークを設定
			if( attrs.Count == 0 )
			{
				attrIcon.enabled = false;
			}

			// 単属性
			else if( attrs.Count == 1 )
			{
				attrIcon.alpha = 1;
				attrIcon.enabled = true;
				attrIcon.spriteName = attrs[0].GetSmallIconName( false );
			}

			// 全属性
			else if( attrs.Count == 5 )
			{
				// A count of exactly five is treated as all attributes and shows the first
				// attribute's icon with the flag set to true.
				attrIcon.alpha = 1;
				attrIcon.enabled = true;
				attrIcon.spriteName = attrs[0].GetSmallIconName( true );
			}

			// 複数属性切り替え
			else
			{
				attrIcon.alpha = 1;
				attrIcon.enabled = true;
				// Starting on the last attribute lets the loop run smoothly: with A and B, the
				// icon shows B, then after 2 seconds fades to A, then to B, and so on, each step
				// taking 2.4 seconds.
				attrIcon.spriteName = attrs[attrs.Count - 1].GetSmallIconName( false );
				attrSeq = DOTween.Sequence();
				attrs.ForEach( attr => {
					attrSeq.AppendInterval( 2f );
					attrSeq.Append( DOTween.To( () => attrIcon.alpha, ( float a ) => attrIcon.alpha = a, 0, 0.2f ) );
					attrSeq.AppendCallback( () => attrIcon.spriteName = attr.GetSmallIconName( false ) );
					attrSeq.Append( DOTween.To( () => attrIcon.alpha, ( float a ) => attrIcon.alpha = a, 1, 0.2f ) );
				} );
				// A loop count of -1 repeats the sequence forever.
				attrSeq.SetLoops( -1 );
				attrSeq.Play();
			}

			return attrSeq;
		}

		public static string GetLockedDescription( AreaInfo area )
		{
			// ステージ開放条件がある場合は参照しに行く
			if( DalnomexConditionUtility.HasStageClearedCondition( area.conditions ) )
			{
				// Only the first stage-cleared condition is used; the message names that stage
				// after its area's subtitle.
				var mae = DalnomexDataManager.GetMaster().GetStageInfo( area.conditions.stage_cleared[0].stage_id );
				var areaName = string.Format( "{0} {1}", DalnomexDataManager.GetMaster().GetAreaInfo( mae.areaId ).subTitle, mae.subTitle );
				return Localize.Get( "home.quest_select.locked_message", areaName );
			}

			return Localize.Get( "home.quest_select.locked_default" );
		}

		public static string GetLockedDescription( StageInfo stage )
		{
			// ステージ開放条件がある場合は参照しに行く
			if( DalnomexConditionUtility.HasStageClearedCondition( stage.conditions ) )
			{
				return Localize.Get( "home.quest_select.locked_message",
					DalnomexDataManager.GetMaster().GetStageInfo( stage.conditions.stage_cleared[0].stage_id ).subTitle );
			}

			// The not-cleared message is used only when there is no stage-cleared condition to
			// name.
			if( DalnomexConditionUtility.HasStageNotClearedCondition( stage.conditions ) )
			{
				return Localize.Get( "home.quest_select.locked_message.stage_not_cleared" );
			}

			return Localize.Get( "home.quest_select.locked_default" );
		}
	}
}
