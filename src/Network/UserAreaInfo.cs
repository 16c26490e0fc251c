/*
 * Represents one area for the user. It answers stage-progress questions from master and user data
 * on each call, and holds a lazily built UserAreaDetailInfo for difficulty status and clear rates.
 */
using Network;

namespace Network {
	public class UserAreaInfo {
		public UserAreaInfo(string areaId) {
			this.areaId = areaId;
		}

		private UserAreaDetailInfo _detail { get; set; }

		/// <summary>
		/// The first read builds and sets up the detail; later reads return the cached one, so
		/// SetupDetail must be called again to refresh it after progress changes.
		/// </summary>
		public UserAreaDetailInfo detail {
			get {
				if (this._detail == null) {
					this.SetupDetail ();
				}
				return this._detail;
			}
		}

		public string areaId { get; private set; }

		/// <summary>
		/// エリア内のステージが全て未挑戦か
		/// </summary>
		/// <returns><c>true</c> if エリア内のステージが全て未挑戦; それ以外なら、<c>false</c>.</returns>
		public bool HasNewStage(GameEnum.Difficulty difficulty) {
			var stages = DalnomexDataManager.GetMaster().GetStages(this.areaId, difficulty);
			// An area with no stages for the difficulty counts as neither new nor all clear.
			if (stages == null || stages.Count == 0) { return false; }

			// True only when no stage has any status other than NOT_CALLENGE.
			return !stages.Exists(delegate(StageInfo stage) {
				return DalnomexDataManager.GetUser().GetUserStage(stage.stageId).status != GameEnum.UserStageStatusType.NOT_CALLENGE;
			});
		}

		/// <summary>
		/// エリア内のステージを全てクリアしているか
		/// </summary>
		/// <returns><c>true</c> if エリア内のステージを全てクリアしている; それ以外なら、<c>false</c>.</returns>
		public bool IsAllClear(GameEnum.Difficulty difficulty) {
			var stages = DalnomexDataManager.GetMaster().GetStages(this.areaId, difficulty);
			if(stages == null || stages.Count == 0) { return false; }

			return !stages.Exists(delegate(StageInfo stage) {
				return DalnomexDataManager.GetUser().GetUserStage(stage.stageId).status != GameEnum.UserStageStatusType.CLEAR;
			});
		}

		/// <summary>
		/// Reuses an existing detail and reruns Setup, recomputing status and rates from current
		/// progress.
		/// </summary>
		public void SetupDetail() {
			if (this._detail == null) {
				this._detail = new UserAreaDetailInfo(areaId);
			}
			this._detail.Setup ();
		}
	}
}
