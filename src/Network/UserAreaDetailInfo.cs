/*
 * Works out, for one area, which difficulties exist, which are playable and how much of each is
 * cleared. Setup must run before status, clearRate or IsChallengeable are used, since both
 * dictionaries stay null until then. Setup starts every difficulty as CLOSE or NOTHING with an
 * unknown rate, then unlocks them in order. HARD is checked only when NORMAL is fully cleared, and
 * HELL only when HARD is too.
 */
using System;
using System.Collections.Generic;
using Network;

namespace Network {
	public class UserAreaDetailInfo {
		public UserAreaDetailInfo(string areaId) {
			this.area = DalnomexDataManager.GetMaster().GetAreaInfo(areaId);
		}

		private AreaInfo area { get; set; }

		public Dictionary<GameEnum.Difficulty, GameEnum.StageDifficultyStatus> status { get; private set; }

		public Dictionary<GameEnum.Difficulty, int> clearRate { get; private set; }

		/// <summary>
		/// 挑戦可能か
		/// </summary>
		/// <returns><c>true</c> if 挑戦可能; それ以外なら、<c>false</c>.</returns>
		public bool IsChallengeable(GameEnum.Difficulty difficulty) {
			// Only the three difficulties filled by Setup are keys; CLOSE and NOTHING both give
			// false.
			GameEnum.StageDifficultyStatus status = this.status[difficulty];
			return status == GameEnum.StageDifficultyStatus.CLEAR || status == GameEnum.StageDifficultyStatus.OPEN;
		}

		/// <summary>
		/// ステージ情報取得
		/// </summary>
		public void Setup() {
			// ステージ存在状況
			Dictionary<GameEnum.Difficulty, GameEnum.StageDifficultyStatus> status = new Dictionary<GameEnum.Difficulty, GameEnum.StageDifficultyStatus>();
			// Difficulties with stages start as CLOSE and those without as NOTHING; CheckClear
			// then raises them to OPEN or CLEAR.
			status.Add(GameEnum.Difficulty.NORMAL, this.area.HasStage(GameEnum.Difficulty.NORMAL) ? GameEnum.StageDifficultyStatus.CLOSE : GameEnum.StageDifficultyStatus.NOTHING);
			status.Add(GameEnum.Difficulty.HARD, this.area.HasStage(GameEnum.Difficulty.HARD) ? GameEnum.StageDifficultyStatus.CLOSE : GameEnum.StageDifficultyStatus.NOTHING);
			status.Add(GameEnum.Difficulty.HELL, this.area.HasStage(GameEnum.Difficulty.HELL) ? GameEnum.StageDifficultyStatus.CLOSE : GameEnum.StageDifficultyStatus.NOTHING);
			this.status = status;

			Dictionary<GameEnum.Difficulty, int> clearRate = new Dictionary<GameEnum.Difficulty, int>();
			// -1 marks a rate not yet computed; it remains for difficulties that CheckClear does
			// not reach or rejects.
			clearRate.Add(GameEnum.Difficulty.NORMAL, -1);
			clearRate.Add(GameEnum.Difficulty.HARD, -1);
			clearRate.Add(GameEnum.Difficulty.HELL, -1);
			this.clearRate = clearRate;

			// Short-circuiting drives unlocking: with NORMAL at 5 of 10 cleared, NORMAL becomes
			// OPEN at 50, while HARD and HELL stay CLOSE at -1.
			if (this.CheckClear(GameEnum.Difficulty.NORMAL) && this.CheckClear(GameEnum.Difficulty.HARD)) {
				this.CheckClear(GameEnum.Difficulty.HELL);
			}
		}

		private bool CheckClear(GameEnum.Difficulty difficulty) {
			List<string> stageIds = null;
			// A difficulty missing from the area or with no stages keeps its initial status and
			// returns false, which also keeps the later difficulties from being checked.
			if (!this.area.stageIds.TryGetValue(difficulty, out stageIds)) { return false; }
			if (stageIds.Count <= 0) { return false; }

			int clearCount = Home.QuestHelper.GetClearStageCount(this.area, difficulty);
			// A negative count from QuestHelper leaves status and rate as they were.
			if (clearCount < 0) { return false; }

			if (stageIds.Count == clearCount) {
				this.status[difficulty] = GameEnum.StageDifficultyStatus.CLEAR;
				this.clearRate[difficulty] = 100;
				return true;
			}

			this.status[difficulty] = GameEnum.StageDifficultyStatus.OPEN;
			// Integer division rounds down, e.g. 2 of 3 stages gives 200 / 3 = 66. A partly
			// cleared difficulty returns false, so the next one stays locked.
			this.clearRate[difficulty] = 100 * clearCount / stageIds.Count;

			return false;
		}
	}
}
