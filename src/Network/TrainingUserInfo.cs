/*
 * Wraps one user training record, exposing the character, training and frame ids and the start
 * time from the response, while keeping the shortcut time clamped at zero; Update swaps in a newer
 * record through the same path as the constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Network {
	public class TrainingUserInfo {

		private Dalnomex.Api.UserTrainingTrainingResponseData _dto;

		private ulong _shortCutTime;

		public TrainingUserInfo(Dalnomex.Api.UserTrainingTrainingResponseData dto) {
			Initialize(dto);
		}

		public string characterId {
			get {
				if(_dto == null) {
					return String.Empty;
				}
				return _dto.character_id;
			}
		}

		public string trainingId {
			get {
				if (_dto == null) {
					return String.Empty;
				}
				return _dto.training_id;
			}
		}

		/// <summary>
		/// Reads the record's time object without a check, so it must be present; with no record
		/// the result is 0.
		/// </summary>
		public ulong startTime {
			get {
				if (_dto == null) {
					return 0UL;
				}
				return _dto.time.start;
			}
		}

		public string framId {
			get {
				if (_dto == null) {
					return String.Empty;
				}
				return _dto.frame_id;
			}
		}

		public ulong shortCutTime {
			get {
				return _shortCutTime;
			}
		}

		public void Update(Dalnomex.Api.UserTrainingTrainingResponseData dto) {
			Initialize (dto);
		}

		private void Initialize(Dalnomex.Api.UserTrainingTrainingResponseData dto) {
			// A null dto keeps the earlier record, or the empty defaults when constructing.
			if (dto == null) {
				return;
			}
			_dto = dto;
			// Negative shortcut values become 0 before the ulong cast, e.g. -30 gives 0 instead of
			// wrapping around.
			_shortCutTime = (ulong)Mathf.Max (dto.time.shortcut,0); 
		}

		public static List<TrainingUserInfo> Create(Dalnomex.Api.UserTrainingTrainingResponseData[] list){
			if (list == null) {
				return null;
			}

			List<TrainingUserInfo> infoList = new List<TrainingUserInfo> ();
			foreach(Dalnomex.Api.UserTrainingTrainingResponseData dto in list) {
				infoList.Add (new TrainingUserInfo(dto));
			}
			return infoList;
		}
	}
}
