/*
 * Represents the user's progress on one stage, built either from server stage data or as an
 * untried default for a given stage id. The stored status is derived from the create, update and
 * complete times at construction. For guerrilla event areas that reset first-time rewards, the
 * status getter ignores that stored value and recomputes the status against the current event term
 * on every read. The stage definition is loaded lazily from the master data and feeds both that
 * check and the challengeable condition.
 */
using System;

namespace Network
{
	public class UserStageInfo
	{
		public UserStageInfo( Dalnomex.Api.UserStageStagesResponseData dto )
		{
			stageId = dto.stage_id;
			score = dto.score;
			grade = dto.grade;
			userTime = dto.time;
			turn = dto.turn;
			maxBossDamage = dto.max_boss_damage;
			totalDamage = dto.total_damage;
			SetStatus( dto.time );
		}

		/// <summary>
		/// Default for a stage with no server record: no time data, zero results and grade C.
		/// </summary>
		public UserStageInfo( string stageId )
		{
			this.stageId = stageId;

			status = GameEnum.UserStageStatusType.NOT_CALLENGE;
			score = 0;
			grade = GameEnum.QuestStageGrade.C;

			turn = 0;
			maxBossDamage = 0;
			totalDamage = 0;
		}

		public string stageId { get; private set; }

		public int score { get; private set; }

		private Dalnomex.Api.UserStageStagesTimeResponseData userTime { get; set; }

		public GameEnum.QuestStageGrade grade { get; private set; }

		StageInfo _stage { get; set; }

		/// <summary>
		/// Loaded from the master data on first access and cached; a null result is looked up again
		/// on the next access.
		/// </summary>
		public StageInfo stage
		{
			get
			{
				if ( _stage == null ) {
					_stage = DalnomexDataManager.GetMaster().GetStageInfo( stageId );
				}
				return _stage;
			}
		}

		private GameEnum.UserStageStatusType _status { get; set; }
		public GameEnum.UserStageStatusType status
		{
			get
			{
				// ゲリライベント用のチェック
				if ( stage.area.hasEventTermCondition && stage.area.eventOption.guerrilla.resetFirstTimeReward ) {
					// Outside the event's term condition, or with no time data, the stage counts
					// as untried. Otherwise only the first term that contains the current time
					// decides the status.
					if ( !stage.area.CheckEventTermCondition() ) {
						return GameEnum.UserStageStatusType.NOT_CALLENGE;
					}

					if ( userTime == null ) {
						return GameEnum.UserStageStatusType.NOT_CALLENGE;
					}
					var guerrilla = stage.area.eventOption.guerrilla;
					// Terms are half-open, so a complete or update time equal to a term's end
					// falls outside it. Example: for a term from 100 to 200, complete 150 gives
					// CLEAR; complete 0 with update 199 gives CHALLENGING; complete 0 with update
					// 200 gives NOT_CALLENGE.
					foreach ( var time in guerrilla.terms ) {
						if ( DalnomexDataManager.GetTimeInfo().IsTargetInside( time.start, time.end ) ) { // 開催期間内かチェック
							if ( userTime.complete >= time.start && userTime.complete < time.end ) { // クリア済
								return GameEnum.UserStageStatusType.CLEAR;
							}
							else if ( userTime.update >= time.start && userTime.update < time.end ) { // チャレンジ中
								return GameEnum.UserStageStatusType.CHALLENGING;
							}
							return GameEnum.UserStageStatusType.NOT_CALLENGE;
						}
					}
					// No term contains the current time, so nothing counts for the current run.
					return GameEnum.UserStageStatusType.NOT_CALLENGE;
				}
				// Stages outside that event case return the status fixed at construction.
				return _status;
			}
			set { _status = value; }
		}


		/// <summary>
		/// Evaluates the stage master's conditions again on every read.
		/// </summary>
		public bool isChallengeable
		{
			get
			{
				return DalnomexConditionUtility.CheckCondition( stage.conditions );
			}
		}

		/// <summary>
		/// 消費したターン数
		/// </summary>
		public int turn { get; private set; }

		/// <summary>
		/// ボスに与えたダメージ量 最大値
		/// </summary>
		public int maxBossDamage { get; private set; }


		// 与えたダメージ量 合計
		public int totalDamage { get; private set; }

		/// <summary>
		/// Missing time data means the stage was never started.
		/// </summary>
		private void SetStatus( Dalnomex.Api.UserStageStagesTimeResponseData dto )
		{
			if ( dto == null ) {
				status = GameEnum.UserStageStatusType.NOT_CALLENGE;
			}
			else {
				SetStatus( dto.create, dto.complete, dto.update );
			}
		}

		/// <summary>
		/// A nonzero complete time always wins. Otherwise, an update time not after the creation
		/// time means nothing happened since the record was made. Example: create 100, update 100
		/// and complete 0 gives NOT_CALLENGE, while update 120 gives CHALLENGING.
		/// </summary>
		private void SetStatus( UInt64 create, UInt64 complete, UInt64 update )
		{
			if ( complete > 0 ) {
				status = GameEnum.UserStageStatusType.CLEAR;
			}
			else if ( create >= update ) {
				status = GameEnum.UserStageStatusType.NOT_CALLENGE;
			}
			else {
				status = GameEnum.UserStageStatusType.CHALLENGING;
			}
		}
	}
}
