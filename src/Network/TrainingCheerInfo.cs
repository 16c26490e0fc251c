/*
 * Copies the id, name, shortcut time and needed points of one cheer from a list response into
 * read-only properties; a null response leaves the strings null and the numbers zero.
 */
namespace Network {
	public class TrainingCheerInfo {

		public TrainingCheerInfo(Dalnomex.Api.TrainingListCheersResponseData dto) {
			Initialize(dto);
		}

		private void Initialize(Dalnomex.Api.TrainingListCheersResponseData dto) {

			if (dto == null) {
				return;
			}

			this.cheerId = dto.cheer_id;
			this.name = dto.name;
			this.shortcutTime = dto.shortcut_time;
			this.needPoint = dto.need_point;
		}

		public string cheerId { get; private set; }
		public string name { get; private set; }
		public int shortcutTime { get; private set; }
		public int needPoint { get; private set; }
	}
}
