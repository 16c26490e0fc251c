/*
 * Wraps one training menu entry, reading id, name and points straight from the response and
 * keeping a clamped copy of its need time; Create maps a whole response array in order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Network {
	public class TrainingMenuInfo {

		private Dalnomex.Api.TrainingListTrainingsResponseData _dto;
		private ulong _needTime;

		public TrainingMenuInfo(Dalnomex.Api.TrainingListTrainingsResponseData dto) {
			Update (dto);
		}

		public string trainingId {
			get {
				if (_dto == null) {
					return String.Empty;
				}
				return _dto.training_id;
			}
		}

		public string name {
			get {
				if (_dto == null) {
					return String.Empty;
				}
				return _dto.name;
			}
		}

		public ulong needTime {
			get {
				return _needTime;
			}
		}

		public int point {
			get {
				if (_dto == null) {
					return 0;
				}
				return _dto.point;
			}
		}

		public void Update(Dalnomex.Api.TrainingListTrainingsResponseData dto) {
			// A null dto keeps the previous data; on construction that means empty strings and
			// zeros.
			if(dto == null) {
				return;
			}
			_dto = dto;
			// Negative need times are raised to 0 before the cast to ulong, so -5 becomes 0 rather
			// than wrapping to a huge unsigned value.
			_needTime = (ulong)Mathf.Max (dto.need_time, 0);
		}

		public static List<TrainingMenuInfo> Create(Dalnomex.Api.TrainingListTrainingsResponseData[] list) {
			if (list == null) {
				return null;
			}
			
			List<TrainingMenuInfo> infoList = new List<TrainingMenuInfo> ();
			foreach(Dalnomex.Api.TrainingListTrainingsResponseData dto in list) {
				infoList.Add (new TrainingMenuInfo(dto));
			}
			
			return infoList;
		}
	}
}
