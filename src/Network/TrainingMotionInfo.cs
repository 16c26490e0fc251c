/*
 * Exposes the fields of one training motion master record through read-only properties; the record
 * is stored as given and every getter dereferences it, so it must not be null.
 */
namespace Network {
	public class TrainingMotionInfo {

		private Dalnomex.Api.TrainingMotionMasterResponseData _data;

		public TrainingMotionInfo(Dalnomex.Api.TrainingMotionMasterResponseData data) {
			_data = data;
		}

		public string characterId {
			get {
				return _data.character_id;
			}
		}

		public string trainingId {
			get {
				return _data.training_id;
			}
		}

		public string trainingMotionId {
			get {
				return _data.training_motion_id;
			}
		}

		public string[] voices {
			get {
				return _data.voices;
			}
		}

		public Dalnomex.Api.ConditionDto conditions {
			get {
				return _data.conditions;
			}
		}
	}
}
