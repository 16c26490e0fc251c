/*
 * Keeps the current list of user training records and notifies UpdateHandler subscribers once for
 * each record as UpdateInfos rebuilds the list. TrainingInfo owns one instance and forwards its
 * event subscriptions here.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network {

	public class TrainingUsersInfo {

		public List<TrainingUserInfo> trainings;
	
		public TrainingUsersInfo() {}
		
		public TrainingUsersInfo(UserTrainingTrainingResponseData[] list){
			trainings = Create (list);
		}

		public bool UpdateInfos(Dalnomex.Api.UserTrainingTrainingResponseData[] list) {
			if (list == null) {
				return false;
			}

			if (trainings == null) {
				trainings = new List<TrainingUserInfo> ();
			}

			// The existing list is cleared and refilled in place, so callers holding trainings see
			// the new records; a null array leaves it untouched and returns false.
			trainings.Clear ();

			for (int i = 0; i < list.Length; i++) {
				Dalnomex.Api.UserTrainingTrainingResponseData data = list [i];

				TrainingUserInfo info = new TrainingUserInfo(data);
				trainings.Add (info);
				info.Update (data);

				// Subscribers run right after each record is added. During the call, the list
				// therefore holds only the records up to and including the current one.
				if (cur != null) {
					cur (data);
				}
			}
			return true;
		}

		private UpdateTrainingInfoHandler cur;
		public event UpdateTrainingInfoHandler UpdateHandler {
			// Synchronized locks on this instance, so subscribe and unsubscribe calls run one at a
			// time.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { cur += value; } 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { cur -= value; }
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
