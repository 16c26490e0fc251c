/*
 * Wraps the training server calls as coroutines and keeps a client-side model of training frames
 * in step with them. Each Execute method builds a connection whose success callback runs the
 * caller's OnSuccess and, only if that returns true, passes the returned training array to the
 * shared training info. ExecuteAPI then yields the connection and reports IsSuccess to Onfinished.
 * TrainingStatus joins one frame's slot info with its assigned training and derives its state from
 * the remaining time, and TrainingStatusList holds the frames by frame_id. Other helpers map ids
 * to menu types, icons, animations and display strings.
 */
using TalsaRa;
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnomex.Api;
using Network;
using UnityEngine;

namespace Home.Training
{
    /// <summary>
    /// 修行画面ヘルパー
    /// </summary>
    public static class TrainingHelper
    {
        /// <summary>
        /// トップ用カメラ座標位置
        /// </summary>
        public static Vector3 TopCameraposition = new Vector3(1.75f, 2.0f, 0.8f);
        /// <summary>
        /// トップ用カメラ回転値
        /// </summary>
        public static Vector3 TopCamerarotateAngles = new Vector3(11.1778f, -165.2426f, 0.260098f);
        /// <summary>
        /// メニュー用カメラ座標位置
        /// </summary>
        public static Vector3 MenuCameraposition = new Vector3(3.37f, 1.27f, 1.17f);
        /// <summary>
        /// メニュー用カメラ回転値
        /// </summary>
        public static Vector3 MenuCamerarotateAngles = new Vector3(11.2f, -92.50003f, 0.2600974f);

        /// <summary>
        /// トレーニングTOPのApi実行
        /// 中でトレーニング情報更新
        /// </summary>
        /// <param name="Onfinished"></param>
        /// <param name="OnSuccess"></param>
        /// <returns></returns>
        public static IEnumerator ExecuteTopAPI(Action<bool> Onfinished, Func<UserTrainingResponseDto, TrainingListResponseDto, bool> OnSuccess)
        {
            // Because && short-circuits, the shared training info is refreshed from dto1.training
            // only when the caller's handler returns true, and the connection sees false when
            // either step fails. Here the training array comes from the first argument.
            var Connection = new Network.TrainingTopConnection(
				(UserTrainingResponseDto dto1, TrainingListResponseDto dto2) =>
				{
					return OnSuccess(dto1, dto2) && Update(dto1.training);
				});
			yield return ExecuteAPI(Connection, Onfinished);
		}

		/// <summary>
		/// トレーニング開始のApi実行
		/// 中でトレーニング情報更新
		/// </summary>
		/// <param name="Onfinished"></param>
		/// <param name="trainingId"></param>
		/// <param name="characterId"></param>
		/// <param name="frameId"></param>
		/// <param name="OnSuccess"></param>
		/// <returns></returns>
		public static IEnumerator ExectuteStartAPI(Action<bool> Onfinished, string trainingId, string characterId, string frameId, Func<TrainingStartResponseDto, UserTrainingResponseDto, bool> OnSuccess){
			// Unlike the top call, the training array is read from dto2, the second argument; the
			// same short-circuit order applies, so Update runs only after OnSuccess returns true.
			var Connection = new Network.TrainingStartConnection(
				trainingId, 
				characterId, 
				frameId, 
                (TrainingStartResponseDto dto1, UserTrainingResponseDto dto2) =>
                {
					return OnSuccess(dto1, dto2) && Update(dto2.training);
				});
			yield return ExecuteAPI(Connection, Onfinished);
		}

		/// <summary>
		/// マルチトレーニング開始のApi実行
		/// 中でトレーニング情報更新
		/// </summary>
		/// <param name="Onfinished"></param>
		/// <param name="trainings"></param>
		/// <param name="OnSuccess"></param>
		/// <returns></returns>
		public static IEnumerator ExectuteMultiStartAPI(Action<bool> Onfinished, List<TrainingFrameInfo> trainings, Func<TrainingMultiStartResponseDto, UserTrainingResponseDto, bool> OnSuccess){
			// Each selected TrainingFrameInfo becomes one request entry with its training,
			// character and frame id, in list order. An empty list still builds a connection with
			// no entries, and a null list throws at the foreach.
			var dtoList = new List<TrainingMultiStartTrainingsDto>();
			foreach(var training in trainings)
			{
				var dto = new TrainingMultiStartTrainingsDto();
				dto.training_id = training.TrainingId;
				dto.character_id = training.CharacterId;
				dto.frame_id = training.FrameId;
				dtoList.Add(dto);
			}
			var Connection = new Network.TrainingMultiStartConnection(
				dtoList,
				(TrainingMultiStartResponseDto dto1, UserTrainingResponseDto dto2) =>
				{
					return OnSuccess(dto1, dto2) && Update(dto2.training);
				});
			yield return ExecuteAPI(Connection, Onfinished);
		}

        /// <summary>
        /// トレーニング終了のApi実行
        /// 中でトレーニング情報更新
        /// </summary>
        /// <param name="Onfinished"></param>
        /// <param name="characterId"></param>
        /// <param name="OnSuccess"></param>
        /// <returns></returns>
        public static IEnumerator ExecuteEndAPI(Action<bool> Onfinished, string characterId, Func<TrainingEndResponseDto, UserTrainingResponseDto, MissionCheckResponseDto, bool> OnSuccess)
        {
            // The handler gets three dtos, the end result, the user training state and a mission
            // check result, but only dto2.training feeds Update.
            var Connection = new Network.TraningEndConnection(characterId,
				(TrainingEndResponseDto dto1, UserTrainingResponseDto dto2, MissionCheckResponseDto dto3) =>
				{
					return OnSuccess(dto1, dto2, dto3) && Update(dto2.training);
				});
			yield return ExecuteAPI(Connection, Onfinished);
		}

		/// <summary>
		/// Multi-frame version of the end call: all character ids go to one connection, and the
		/// refresh again uses dto2.training only after OnSuccess returns true.
		/// </summary>
		public static IEnumerator ExecuteMultiEndAPI(Action<bool> Onfinished, List<string> character_ids, Func<TrainingMultiEndResponseDto, UserTrainingResponseDto, MissionCheckResponseDto, bool> OnSuccess){
			var Connection = new Network.TraningMultiEndConnection(character_ids,
				(TrainingMultiEndResponseDto dto1, UserTrainingResponseDto dto2, MissionCheckResponseDto dto3) =>
				{
					return OnSuccess(dto1, dto2, dto3) && Update(dto2.training);
				});
			yield return ExecuteAPI(Connection, Onfinished);
		}

        /// <summary>
        /// キャンセルトレーニングのAPI実行
        /// 中でトレーニング情報更新
        /// </summary>
        public static IEnumerator ExecuteCancelAPI(Action<bool> Onfinished, string characterId, Func<TrainingCancelResponseDto, UserTrainingResponseDto, bool> OnSuccess)
        {
            // Same pattern as the end call, with a two-argument handler.
            var Connection = new Network.TrainingCancelConnection(characterId,
                (TrainingCancelResponseDto dto1, UserTrainingResponseDto dto2) =>
                {
					return OnSuccess(dto1, dto2) && Update(dto2.training);
				});
            yield return ExecuteAPI(Connection, Onfinished);
        }

        /// <summary>
        /// ショートカットのAPI実行
        /// 中でトレーニング情報更新
        /// </summary>
        /// <param name="characterId"></param>
        /// <param name="enableShortcut"></param>
        public static IEnumerator ExecuteShortcutAPI(Action<bool> Onfinished, string characterId, string cheerId, bool enableShortcut,Func<TrainingShortcutResponseDto, UserTrainingResponseDto,MissionCheckResponseDto, bool> OnSuccess)
        {
            // cheerId goes to the connection with the character id, and enableShortcut is passed
            // after the callback.
            var Connection = new Network.TrainingShortcutConnection(characterId, cheerId,
				(TrainingShortcutResponseDto dto1, UserTrainingResponseDto dto2, MissionCheckResponseDto dto3) =>
				{
					// If OnSuccess returns false, Update is skipped and false is returned.
					// The tutorial flag is set and true is returned only when both OnSuccess
					// and Update succeed.
					if (!OnSuccess(dto1, dto2, dto3) || !Update(dto2.training))
					{
						return false;
					}

					//NOTE: チュートリアルからの場合はサーバーに応援済みの情報を送らない仕様
					DalnomexDataManager.GetTrainingInfo().CheeredInTutorial(true);

					return true;
                }, enableShortcut);
            yield return ExecuteAPI(Connection, Onfinished);
        }

        /// <summary>
        /// トレーニング情報更新
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private static bool Update(UserTrainingTrainingResponseData[] list)
        {
            // Delegates to the shared training info; its bool is what each connection callback
            // combines with OnSuccess.
            return DalnomexDataManager.GetTrainingInfo().Update(list);
        }

		/// <summary>
		/// API実行
		/// </summary>
		/// <param name="connection"></param>
		/// <param name="Onfinished"></param>
		/// <returns></returns>
        private static IEnumerator ExecuteAPI(IDalnomexNetworkConnection connection,Action<bool> Onfinished)
        {
			// Yielding the connection hands it to the running coroutine; IsSuccess is read only
			// after control comes back here.
			yield return connection;
			if(connection.IsSuccess == false)
			{
				// A failure is only logged, with an empty message; the coroutine carries on so
				// that Onfinished still hears the result.
				Debug.LogError("");
			}

            //全て完了
            if (Onfinished != null)
            {
				// Onfinished is optional; when given it receives the same IsSuccess value, true or
				// false.
				Onfinished(connection.IsSuccess);
            }
        }

		public static void GetCherItem()
		{
		}

		/// <summary>
		/// トレーニング状態リクエスト
		/// </summary>
		/// <param name="callback"></param>
        public static void RequestTrainingStatus(Action callback)
        {
        }

        /// <summary>
        /// ユーザーのトレーニング残り時間を取得
        /// </summary>
        /// <param name="list">トレーニングメニュー情報のリスト</param>
        /// <param name="userInfo">ユーザーのトレーニング情報</param>
        /// <returns></returns>
        public static ulong GetRemaindTime(List<TrainingMenuInfo> list, TrainingUserInfo userInfo)
        {
            // Null inputs and an unknown training id both return 0, the same value as a finished
            // training, so the result alone cannot tell an error from completion.
            if (list == null || userInfo == null)
            {
                //エラー
                return 0;
            }

            // The menu entry is matched by trainingId (first match wins) and its needTime is
            // handed to the overload below.
            TrainingMenuInfo info = list.Find(data => data.trainingId == userInfo.trainingId);
            if(info == null)
            {
                //エラー
                return 0;
            }
            return GetRemaindTime(info.needTime, userInfo);
        }

        /// <summary>
        /// ユーザーのトレーニング残り時間を取得
        /// </summary>
        /// <param name="needTime">トレーニングの所要時間</param>
        /// <param name="userInfo">ユーザーのトレーニング情報</param>
        /// <returns></returns>
        public static ulong GetRemaindTime(ulong needTime, TrainingUserInfo userInfo)
        {
            // startTime, needTime, shortCutTime and Now are combined directly, so all must be in
            // the same unit.
            var now = DalnomexDataManager.GetTimeInfo().Now;
            var endTime = userInfo.startTime + needTime;
            // These values are ulong, so this early return and the one below also keep the
            // subtractions from wrapping around below zero.
            if (endTime <= now)
            {
                // 終了
                return 0;
            }
            // Example: startTime 1000, needTime 600000 and Now 301000 give endTime 601000 and
            // remaind 300000; a shortCutTime of 100000 leaves 200000, while one of 300000 or more
            // returns 0.
            var remaind = endTime - now;
            if (userInfo.shortCutTime >= remaind)
            {
                // 終了
                return 0;
            }

            return remaind - userInfo.shortCutTime;
        }

        public static string TimeFormat(ulong time)
        {
            // The value is treated as a Unix time, converted to JST and rendered with the time
            // utility's default format.
            DateTime dt = TalsaRa.TimeUtility.ConvertUnixToJST(time);
            return TalsaRa.TimeUtility.ChangeDateTimeToString(dt);
        }

        public static TrainingDefine.TrainingMenu TrainindIDConvertType(string trainingId)
        {
            // Ids are compared as exact strings, so values such as "01" or " 1" fall to NONE like
            // any other unmapped or empty id.
            if (string.IsNullOrEmpty(trainingId)) return  TrainingDefine.TrainingMenu.NONE;

            switch (trainingId)
            {
                case "1":
                    //"柔軟"
                    return TrainingDefine.TrainingMenu.STRETCH;

                case "2":
                    //"フラダンス"
                    return TrainingDefine.TrainingMenu.HULAHOOP;

                case "3":
                    //"縄跳び"
                    return TrainingDefine.TrainingMenu.JOMP_ROOP;

                case "4":
                    //"剣道"
                    return TrainingDefine.TrainingMenu.KENDO;

                case "5":
                    //"ヨガ"
                    return TrainingDefine.TrainingMenu.YOGA;

                default:
                    break;
            }
            return  TrainingDefine.TrainingMenu.NONE;
        }

        public static string GetTrainingCheerIconPath(string cheerId)
        {
            // The string id is parsed to CheerItem with the Parse extension; any value outside the
            // five listed items gets an empty path, which callers must handle.
            var cheerItem = cheerId.Parse<TrainingDefine.CheerItem>();

			switch (cheerItem)
			{
                case TrainingDefine.CheerItem.PLUM:
                    return DalnomexResourceDefine.Image.GetTrainingItemIcon("plum");

                case TrainingDefine.CheerItem.DRINK:
                    return DalnomexResourceDefine.Image.GetTrainingItemIcon("drink");

                case TrainingDefine.CheerItem.PAN:
                    return DalnomexResourceDefine.Image.GetTrainingItemIcon("pan");

                case TrainingDefine.CheerItem.JELLY:
                    return DalnomexResourceDefine.Image.GetTrainingItemIcon("jelly");

                case TrainingDefine.CheerItem.BOWL:
                    return DalnomexResourceDefine.Image.GetTrainingItemIcon("bowl");

                default:
                    return string.Empty;
            }
        }

        public static string GetCheerAnimationName(string cheerId)
        {
			// Same parse as the icon lookup; each item maps to a fixed animation name.
			var cheerItem = cheerId.Parse<TrainingDefine.CheerItem>();
			
			switch (cheerItem)
			{
				case TrainingDefine.CheerItem.PLUM:
					return "10min";
				
				case TrainingDefine.CheerItem.DRINK:
					return "1h";
				
				case TrainingDefine.CheerItem.PAN:
					return "3h";
				
				case TrainingDefine.CheerItem.JELLY:
					return "6h";
				
				case TrainingDefine.CheerItem.BOWL:
					return "10h";
				
				default:
					// Unlisted items fall back to "10min", the same animation as PLUM, rather than
					// to an empty name.
					return "10min";
			}
		}

		public static string GetTrainingName(string trainingId)
		{
			// Looks the id up in the shared training info's menu list; an unknown id gives an
			// empty name.
			var info = DalnomexDataManager.GetTrainingInfo().MenuList.Find(t => t.trainingId == trainingId);
			if(info == null)
			{
				return string.Empty;
			}
			return info.name;
		}

		public static string GetTrainingTimeJp(string trainingId)
		{
			var info = DalnomexDataManager.GetTrainingInfo().MenuList.Find(t => t.trainingId == trainingId);
			if(info == null)
			{
				return string.Empty;
			}
			// The needTime duration is turned into a UTC DateTime through the Unix conversion and
			// then formatted with a localized pattern.
			DateTime dt = TalsaRa.TimeUtility.ConvertUnixToUTC(info.needTime);
            // 3600000 is the switch point: for example needTime 1800000 picks the
            // "training.minute" format and 7200000 picks "training.hours".
            var strFormat = info.needTime < 3600000 ? Localize.Get("training.minute") : Localize.Get("training.hours");
			return TalsaRa.TimeUtility.ChangeDateTimeToString(strFormat, dt);
		}

        public static string Message(string msg)
        {
            // Wraps the text in a rich-text color tag and a "[Training]" banner so it stands out
            // where rich text is rendered.
            return "<color=#33ccff>" + "======== [Training] " + msg + " ========" + "</color>";
        }

        public static string TrainingMemberLabel(TrainingStatusList status)
        {
            // A null status gives "0/0". Otherwise the first number counts frames with time still
            // left and the second counts released frames, so 2 running trainings among 5 released
            // frames gives "2/5".
            var memberCount = 0;
            var fullfilled = 0;
            if (status != null)
            {
                memberCount = status.TrainingMemberCount;
                fullfilled = status.FullfilledFrameCount;
            }
            return string.Format("{0}/{1}", memberCount, fullfilled);
        }
        /// <summary>
        /// Plain data holder with no behaviour of its own.
        /// </summary>
        public class TimeCrunchItem
		{
			public string itemId;
			public string name;
			public int price;
			public int crunchTimeSec;
		}
    }


    /// <summary>
    /// トレーニング画面用キャラモデル管理クラス
    /// </summary> 
    public class TrainingCharacterModelInfo
    {
        public string characterId;
        public int modelIndex;
        /// <summary>
        /// Not set by the constructor, so it starts at 0.
        /// </summary>
        public int currentMotionIndex;

        public TrainingCharacterModelInfo(string id, int modelIndex)
        {
            characterId = id;
            this.modelIndex = modelIndex;
        }
    }

    /// <summary>
    /// 名前チーム表示用
    /// 修行セットでもしようしている
    /// </summary>
    public class TrainingNameView : MonoBehaviour
    {
        /// <summary>
        /// These serialized references are written to directly by Setup, so they must be assigned
        /// on the component before either overload runs.
        /// </summary>
        [SerializeField] private UILabel _nameJa;
        [SerializeField] private UILabel _nameEn;
        [SerializeField] private UISprite _emblem;

        /// <summary>
        /// characterIdから名前チーム情報をセットアップ
        /// </summary>
        /// <param name="characterId"></param>
        public void Setup(string characterId)
        {
            // The character is read from master data; a missing character or name logs an error
            // and leaves the labels as they were.
            var character = DalnomexDataManager.GetMaster().GetCharacterInfo(characterId);
            if(character == null || character.name == null)
            {
                Debug.LogError("character == null || character.name == null");
                return;
            }
            Setup(character.name.ja, character.name.en,character.team);
        }

        public void Setup(string nameJa, string nameEn, GameEnum.Team team)
        {
            _nameJa.text = nameJa;
            _nameEn.text = nameEn;
            // The emblem sprite name is derived from the team through the resource helper.
            _emblem.spriteName = DalnomexResourceDefine.Image.GetTeamIcon(team);
        }
    }

	public class TrainingStartButton : DalnomexButtonBase
	{
		[SerializeField] private UILabel _number;

		private int _max;
		
		/// <summary>
		/// This property hides the base one rather than overriding it, so the alpha change happens
		/// only when it is set through a TrainingStartButton reference; a disabled button is drawn
		/// at 0.3 alpha and an enabled one at 1.0.
		/// </summary>
		public bool enabledCollider
		{
            get
            {
                return base.enabledCollider;
            }
			set
			{
				base.enabledCollider = value;
				SetAlpha(value == false ? 0.3f : 1.0f);
			}
		}

		/// <summary>
		/// Toggles the collider through the base without touching alpha, so the button keeps its
		/// current look.
		/// </summary>
		public void SetColliderActive(bool active)
		{
			base.enabledCollider = active;
		}

		/// <summary>
		/// Sets the denominator used by SelectedLabelUpdate; until this is called _max is 0, so the
		/// label would read like "3/0".
		/// </summary>
		public void Initialize(int max)
		{
			_max = max;
		}

		public void SelectedLabelUpdate(int num)
		{
			// Example: after Initialize(5), SelectedLabelUpdate(2) shows "2/5".
			_number.text = string.Format("{0}/{1}", num, _max);
		}
	}

    /// <summary>
    /// 修行セット１枠つ分のステータス
    /// </summary>
    public class TrainingStatus
    {
		/// <summary>
		/// Training duration stored with the user info; Reset returns it to 0 and the one-argument
		/// SetUserInfo leaves it unchanged.
		/// </summary>
		private ulong _needTime;
		/// <summary>
		/// Describes the frame itself (id, release flag, required rank) and survives Reset.
		/// </summary>
		private TrainingSlotInfo _slotInfo;
        /// <summary>
        /// The training assigned to this frame; null when the frame is empty.
        /// </summary>
        private TrainingUserInfo _userInfo;

        public TrainingStatus(TrainingSlotInfo info)
        {
            _slotInfo = info;
        }

		public string frameId {
			get
			{
				return _slotInfo.frameId;
			}
		}

		/// <summary>
		/// 状態
		/// 未解放 : LOCK
		/// 解放済 : NONE
		/// 修行中 : TRAINING
		/// 完了済 : COMPLETE
		/// </summary>
		public TrainingDefine.TrainingStateType State {
			// Completion and training are checked before the release flag, so a frame with an
			// assigned character reports COMPLETE or TRAINING even if its slot is not released.
			get
			{
				if (isComplete)
				{
					// 完了
					return TrainingDefine.TrainingStateType.COMPLETE;
				}
				if (isTraining)
				{
					return TrainingDefine.TrainingStateType.TRAINING;
				}
				if (_slotInfo.isRelease == false)
				{
					// 未解放状態
					return TrainingDefine.TrainingStateType.LOCK;
				}
				return TrainingDefine.TrainingStateType.NONE;
			}
		}

		public int ReleaseLevel {
			get{
				// Reports 0 when no slot info is set; otherwise the rank the slot needs.
				if(_slotInfo == null)
				{
					return 0;
				}
				return _slotInfo.needRank;
			}
		}

        public string CharacterId
        {
            get
            {
                if (_userInfo == null)
                {
                    return string.Empty;
                }
                return _userInfo.characterId;
            }
        }

        public TrainingDefine.TrainingMenu TrainingMenu
        {
            get
            {
                if (_userInfo == null || string.IsNullOrEmpty(_userInfo.trainingId))
                {
                    return TrainingDefine.TrainingMenu.NONE;
                }
                return TrainingHelper.TrainindIDConvertType(_userInfo.trainingId);
            }
        }

        public string TrainingId
        {
            get
            {
                if (_userInfo == null || string.IsNullOrEmpty(_userInfo.trainingId))
                {
                    return string.Empty;
                }
                return _userInfo.trainingId;
            }
        }

		/// <summary>
		/// 残り時間取得
		/// </summary>
		/// <returns></returns>
        public ulong GetRemainingTime(bool force = false)
        {
            if (_userInfo == null)
            {
                return 0;
            }

            // チュートリアルからの場合は10分で固定
			if (DalnomexDataManager.GetTrainingInfo().IsStopRemainingTime() && !force)
            {
				// 10分
				return 600000;
            }
            // While the shared training info reports stopped time and force is false, the fixed
            // 600000 above is returned instead, which keeps isTraining true and isComplete false;
            // force bypasses that and computes the real value here.
            return TrainingHelper.GetRemaindTime(_needTime, _userInfo);
        }
		/// <summary>
		/// 解放済みかどうか
		/// </summary>
		/// <value>true 解放済だったら_slotInfoが必ず存在する</value>
		public bool isReleased
		{
			get
			{
				// Without slot info the frame counts as not released.
				if(_slotInfo == null)
				{
					return false;
				}
				return _slotInfo.isRelease;
			}
		}

        /// <summary>
        /// 修行中
        /// </summary>
        /// <value><c>true</c> if is training; otherwise, <c>false</c>.</value>
        public bool isTraining
        {
            get
            {
                if (_userInfo == null)
                {
                    return false;
                }
                // A character is assigned and time is still left; isComplete below makes the same
                // test with zero time left, so the two are complementary for an assigned
                // character.
                return !string.IsNullOrEmpty(_userInfo.characterId) &&
                GetRemainingTime() != 0;
            }
        }

        /// <summary>
        /// 完了
        /// </summary>
        /// <value><c>true</c> if is complete; otherwise, <c>false</c>.</value>
        public bool isComplete
        {
            get
            {
                if (_userInfo == null)
                {
                    return false;
                }
                return !string.IsNullOrEmpty(_userInfo.characterId) &&
                GetRemainingTime() == 0;
            }
        }

        /// <summary>
        /// 登録済み
        /// </summary>
        /// <value><c>true</c> if is registered; otherwise, <c>false</c>.</value>
        public bool isRegistered
        {
            get
            {
                // True whenever a character id is present, whether the training is running or
                // finished.
                return !string.IsNullOrEmpty(CharacterId);
            }
        }

		/// <summary>
		/// Replaces the user info and its duration together.
		/// </summary>
		public void SetUserInfo(TrainingUserInfo info, ulong needTime)
        {
            _userInfo = info;
			_needTime = needTime;
        }

		/// <summary>
		/// Replaces only the user info; _needTime keeps its previous value, which is 0 after
		/// construction or Reset.
		/// </summary>
		public void SetUserInfo(TrainingUserInfo info)
		{
			_userInfo = info;
		}

		public void UpdateSlotInfo(TrainingSlotInfo info)
		{
			_slotInfo = info;
		}

		/// <summary>
		/// 修行終了
		/// </summary>
		public void CompleteOK()
		{
            // Only a finished training can be cleared this way; while time remains, or during the
            // fixed tutorial time, the call does nothing.
            if (!isComplete)
			{
                // 終了にできない
				return;
			}
			Reset();
		}

		/// <summary>
		/// キャンセル
		/// </summary>
		public void Cancel()
		{
			// Clears unconditionally, whatever the remaining time.
			Reset();
		}

		private void Reset()
		{
			// Only the user side is cleared; slot info stays, so State goes back to NONE or LOCK.
			_needTime = 0;
            _userInfo = null;
		}
    }

    /// <summary>
    /// TrainingStatusの管理クラス
    /// </summary>
    public class TrainingStatusList
    {
        /// <summary>
        /// Frames in the order Add created them; frame ids stay unique because Add reuses an
        /// existing entry.
        /// </summary>
        private List<TrainingStatus> _list;

        public TrainingStatusList()
        {
            _list = new List<TrainingStatus>();
        }

        public List<TrainingStatus> List
        {
            get
            {
                // Recreates the backing list if it is null, then returns the live list, so changes
                // made through it affect this object.
                if (_list == null)
                {
                    _list = new List<TrainingStatus>();
                }
                return _list;
            }
        }

        /// <summary>
        /// Counts released frames, whether or not anyone is training in them.
        /// </summary>
        public int FullfilledFrameCount
        {
            get
            {
                if (_list == null || _list.Count == 0)
                {
                    return 0;
                }
				var count = 0;
                for( var i=0; i < _list.Count; i++)
                {
                    var status = _list[i];
                    count += status.isReleased ? 1 : 0;
                }
                return count;
            }
        }

		/// <summary>
		/// Counts frames whose training still has time left; finished frames are not included.
		/// </summary>
		public int TrainingMemberCount
        {
            get
            {
                if (_list == null || _list.Count == 0)
                {
                    return 0;
                }
				var count = 0;
                for( var i=0; i < _list.Count; i++)
                {
                    var status = _list[i];
					count += status.isTraining ? 1 : 0;
                }
                return count;
            }
        }

        public List<TrainingStatus> Completes
        {
            get
            {
                // Builds a new list on each read, holding the frames with a character whose time
                // has run out.
                return _list.FindAll(data => data.isComplete);
            }
        }

        public bool CharacterExist{
            get
            {
                // True if any frame has a character assigned, finished or not.
                return _list.Exists(t => t.isRegistered);
            }
        }

        /// <summary>
        /// 修行メニュー情報更新
        /// </summary>
        /// <param name="dto"></param>
		public void Update(UserTrainingTrainingResponseData dto, ulong needTime)
		{
			// Frames are matched by frame_id; data for a frame not yet added with Add is ignored,
			// so Add must run first.
			TrainingStatus status = Find(dto.frame_id);
            if (status == null)
            {
                return;
            }
			// A fresh TrainingUserInfo replaces any earlier one, along with the duration.
			status.SetUserInfo(new TrainingUserInfo(dto) , needTime);
		}

		public void Update(UserTrainingTrainingResponseData dto)
		{
			TrainingStatus status = Find(dto.frame_id);
            if (status == null)
            {
                return;
            }
			// This overload keeps the frame's previous _needTime, so the remaining time is
			// computed against whichever duration was last set.
			var userInfo = new TrainingUserInfo(dto);
			status.SetUserInfo(userInfo);
		}

		public void Add(TrainingListFramesResponseData dto )
		{
			// The frame is added the first time its id is seen; later calls keep the existing
			// entry and replace only its slot info, leaving any assigned training in place.
			TrainingStatus status = Find(dto.frame_id);
            if(status == null)
            {
				status = new TrainingStatus(new TrainingSlotInfo(dto));
				_list.Add(status);
            }
			var slotInfo = new TrainingSlotInfo(dto);
			status.UpdateSlotInfo(slotInfo);
        }

        /// <summary>
        /// キャラクターIDよりステータス取得
        /// </summary>
        /// <param name="characterId"></param>
        /// <returns></returns>
        public TrainingStatus Get(string characterId)
        {
            // Returns the first frame whose character id matches, or null. An empty characterId
            // matches the first frame without user info, because CharacterId reports empty for
            // those.
            if( _list.Exists(e => e.CharacterId == characterId) == false )
            {
                return null;
            }
            return _list.Find(e => e.CharacterId == characterId);
        }

        private TrainingStatus Find(string frameId)
        {
            // Same lookup by frame id; ids are unique while frames enter only through Add.
            if( _list.Exists(e => e.frameId == frameId) == false)
            {
                return null;
            }
            return _list.Find(e => e.frameId == frameId);
        }

		public List<TrainingStatus> EnabledStatus()
		{
			return List.FindAll(x => {
				// Keeps frames with an assigned character that the user data says the user still
				// has.
				return !string.IsNullOrEmpty(x.CharacterId) && DalnomexDataManager.GetUser().HasCharacter(x.CharacterId) == true;
			});
		}

        public void Complete(string characterId)
        {
            // The frame is cleared only when its training has finished; otherwise CompleteOK
            // leaves it as it is.
            TrainingStatus status  = Get(characterId);
            if (status == null)
            {
                // エラー無いはず
                return;
            }
            // 修行終了
            status.CompleteOK();
        }

        public void Cancel(string characterId)
        {
            // Cancels whatever the frame holds, finished or not; an unknown character id does
            // nothing.
            TrainingStatus status = Get(characterId);
            if (status == null)
            {
                // エラー無いはず
                return;
            }
            // 修行キャンセル
            status.Cancel();
        }

        public bool Completed(string characterId)
        {
            TrainingStatus status = Get(characterId);
            if (status == null)
            {
                return false;
            }
            // False for an unknown character as well as for one still training.
            return status.isComplete;
        }
    }
}
