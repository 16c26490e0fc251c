/*
 * Holds the client's training state: the menu, cheer and slot lists plus the user training
 * records, each refreshed through the Update overload chosen by the response type. Menu and slot
 * updates swap in new lists. Cheer and user updates clear and refill the existing ones, so
 * references taken earlier stay current. Only a successful user-training update calls the optional
 * onUpdate callback, and it does so after the per-record events.
 */
using System;
using System.Collections.Generic;

namespace Network {
	public class TrainingInfo {

		private List<TrainingMenuInfo> _menues;
		private List<TrainingCheerInfo> _cheers;
		private List<TrainingSlotInfo> _slots;
		private TrainingUsersInfo _users;

		private bool _cheeredInTutorial;

		private Action _onUpdate;

		public TrainingInfo() {
			_Initialize ();
		}

		public TrainingInfo(Action onUpdate) {
			_Initialize ();
			_onUpdate = onUpdate;
		}

		/// <summary>
		/// Subscribers attach to the TrainingUsersInfo created in _Initialize. That object is only
		/// recreated when null, so in practice it persists, handlers survive later updates, and
		/// they fire once per record during Update(UserTrainingTrainingResponseData[]).
		/// </summary>
		public event UpdateTrainingInfoHandler UpdateUserHandler {
			add {
				_users.UpdateHandler += value;
			}
			remove {
				_users.UpdateHandler -= value;
			}
		}

		private void _Initialize() {
			_users = new TrainingUsersInfo ();
			_cheers = new List<TrainingCheerInfo> ();
			_slots = new List<TrainingSlotInfo> ();
			_menues = new List<TrainingMenuInfo>();
		}

		public List<TrainingMenuInfo> MenuList {
			get {
				if (_menues == null) {
					return null;
				}
				return _menues;
			}
		}

		public List<TrainingCheerInfo> CheerList {
			get {
				if (_cheers == null) {
					return null;
				}
				return _cheers;
			}
		}

		/// 特訓ユーザー情報リスト
		public List<TrainingUserInfo> TrainingList {
			get {
				if (_users == null || _users.trainings == null) { return null; }
				return _users.trainings;
			}
		}

		public List<TrainingSlotInfo> SlotList {
			get {
				if (_slots == null) {
					return null;
				}
				return _slots;
			}
		}

		/// <summary>
		/// 特訓リスト.
		/// </summary>
		/// <returns><c>true</c> if list is not empty, <c>false</c> otherwise.</returns>
		/// <param name="list">List.</param>
		public bool Update(Dalnomex.Api.TrainingListTrainingsResponseData[] list) {
			// A null or empty array returns false and keeps the previous menus.
			if (list == null || list.Length == 0) {
				return false;
			}
			_menues = TrainingMenuInfo.Create (list);
			return true;
		}

		/// <summary>
		/// 激励リスト.
		/// </summary>
		/// <returns><c>true</c> if list is not empty, <c>false</c> otherwise.</returns>
		/// <param name="list">List.</param>
		public bool Update(Dalnomex.Api.TrainingListCheersResponseData[] list) {
			if (list == null || list.Length == 0) {
				return false;
			}
			if (_cheers == null) {
				_cheers = new List<TrainingCheerInfo> ();
			}
			_cheers.Clear ();
			for (int i = 0; i < list.Length; i++) {
				Dalnomex.Api.TrainingListCheersResponseData data = list [i];
				_cheers.Add (new TrainingCheerInfo (data));
			}
			return true;
		}

		/// <summary>
		/// 特訓枠リスト.
		/// </summary>
		/// <returns><c>true</c> if list is not null, <c>false</c> otherwise.</returns>
		/// <param name="list">List.</param>
		public bool Update(Dalnomex.Api.TrainingListFramesResponseData[] list) {
			// Unlike menus and cheers, an empty frame array is accepted and leaves SlotList empty;
			// only null is rejected.
			if (list == null) {
				return false;
			}
			_slots = TrainingSlotInfo.Create (list);
			return true;
		}

		/// <summary>
		/// ユーザー特訓枠リスト.
		/// </summary>
		/// <returns><c>true</c> if list is not null, <c>false</c> otherwise.</returns>
		/// <param name="list">List.</param>
		public bool Update(Dalnomex.Api.UserTrainingTrainingResponseData[] list) {
			if (_users == null) {
				_users = new TrainingUsersInfo ();
			}
			// UpdateInfos rejects only a null array, so an empty one clears the training list and
			// still triggers the callback.
			if (!_users.UpdateInfos (list)) {
				return false;
			}
			if (_onUpdate != null) {
				_onUpdate.Invoke ();
			}
			return true;
		}

		public void CheeredInTutorial(bool cheered) {
			_cheeredInTutorial = cheered;
		}

		/// <summary>
		/// Returns true only while the tutorial is not cleared and no cheer was recorded through
		/// CheeredInTutorial; either condition alone makes it false.
		/// </summary>
		public bool IsStopRemainingTime() {
			return !DalnomexDataManager.GetUser ().tutorial.isCleared && !_cheeredInTutorial;
		}
	}
}
