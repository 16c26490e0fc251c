/*
 * Wraps one training frame from a list response and derives whether it is unlocked for the current
 * user; Create maps a response array in order and returns null for a null array.
 */
using System;
using System.Collections.Generic;

namespace Network {
	public class TrainingSlotInfo {

		private Dalnomex.Api.TrainingListFramesResponseData _dto;

		public TrainingSlotInfo(Dalnomex.Api.TrainingListFramesResponseData dto) {
			if (dto == null) {
				return;
			}
			_dto = dto;
		}

		public string frameId {
			get {
				return _dto == null ? String.Empty : _dto.frame_id;
			}
		}

		public int needRank {
			get {
				if (_dto == null) {
					return 0;
				}

				return 0;
			}
		}

		/// <summary>
		/// Compares the level of the user from DalnomexDataManager with needRank on every read, so
		/// the answer follows later level changes.
		/// </summary>
		public bool isRelease {
			get {
				return DalnomexDataManager.GetUser ().level >= this.needRank;
			}
		}

		public static List<TrainingSlotInfo> Create(Dalnomex.Api.TrainingListFramesResponseData[] list) {
			if (list == null) {
				return null;
			}

			List<TrainingSlotInfo> infoList = new List<TrainingSlotInfo> ();
			foreach(Dalnomex.Api.TrainingListFramesResponseData dto in list) {
				infoList.Add (new TrainingSlotInfo(dto));
			}
			return infoList;
		}
	}
}
