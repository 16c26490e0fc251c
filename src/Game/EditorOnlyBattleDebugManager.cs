using TalsaRa;
using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Class for JSON debug of battle or quest.
	/// </summary>
	public class EditorOnlyBattleDebugManager : MonoBehaviourExtendSingleton<EditorOnlyBattleDebugManager> 
	{
		#region Definition

		/// <summary>
		/// Progress of the JSON-driven battle debug flow; waiting loops poll these values.
		/// </summary>
		public enum Status
		{
			Initialize				= 0,	// initialize
			WaitForResourceSelect	= 1,	// waiting for resource selecting
			ResourceSelected		= 2,	// data-resource was selected 
			BattleStarted			= 3,	// start batte
			NotConfig				= 4,	// Player did not create config path
		}

		#endregion

		#region Memeber

		#endregion

		#region Property

		public static bool EnableLevelDesignMode { get; set; }

		/// <summary>
		/// if true, initialized.
		/// </summary>
		public bool Initialized { get; private set; }

		/// <summary>
		/// Status of debug.
		/// </summary>
		public Status DebugStatus { get; private set; }

		/// <summary>
		/// Current executed stage id.
		/// </summary>
		public string StageId { get; private set; }

		#endregion

		protected override void OnAwake()
		{
			base.OnAwake();
			
			// Destroy because it is unnecessary at runtime of the game build.
#if !UNITY_EDITOR
			Destroy(gameObject);
#endif
			
			Initialized	 = true;
			DebugStatus  = Status.Initialize;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			Initialized = false;
		}

		/// <summary>
		/// Coroutine that records the stage id, using "default" when empty. In parameter-edit mode
		/// it waits until the status leaves WaitForResourceSelect; otherwise it marks the battle as
		/// started at once.
		/// </summary>
		public IEnumerator SelectDataResource(string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				id = "default";
			}
			DebugStatus = Status.WaitForResourceSelect;

			StageId = id;

			if (IsParameterEditMode)
			{
				while (DebugStatus == Status.WaitForResourceSelect)
				{
					yield return null;
				}
			}
			else
			{
				DebugStatus = Status.BattleStarted;
			}
		}

		/// <summary>
		/// Get data from JSON.
		/// </summary>
		public T SettingBattleData<T>(T orgData)
		{
			// With level-design mode off, the given data passes through unchanged and the battle
			// is marked started.
			if (!EnableLevelDesignMode)
			{
				DebugStatus = Status.BattleStarted;
				return orgData;
			}
			// Data is round-tripped through JSON, read from the selected file or written from
			// orgData when that file is empty.
			var result = BattleDebugUtils.JsonToData<T>(GetDataByJson<T>(orgData));

			if (IsParameterEditMode)
			{
				DebugStatus = Status.BattleStarted;
			}
			
			return result;
		}

		/// <summary>
		/// Call if game opened from 'SROptions'
		/// </summary>
		public void GetDataForParameterEdit<T>(Action<T, string> callback) 
		{
			var path = GetSelectedDataPath();
			StartCoroutine(StartGetDataForEdit<T>(path, callback));
		}

		IEnumerator StartGetDataForEdit<T>(string path, Action<T, string> callback)
		{
			// Waits for the battle to start so the callback reads the file after any data written
			// by SettingBattleData.
			while (DebugStatus != Status.BattleStarted)
			{
				yield return null;
			}

			callback(BattleDebugUtils.GetDataFromPath<T>(path), path);
		}

		/// <summary>
		/// Check if exist path config.
		/// </summary>
		/// <value><c>true</c> if is parameter edit mode; otherwise, <c>false</c>.</value>
		public bool IsParameterEditMode
		{
			get
			{
				// Any file-system exception counts as not being in edit mode instead of
				// propagating.
				try
				{
					return File.Exists(BattleDebugUtils.ParameterConfigPath);
				}
				catch (Exception e)
				{
					Debug.LogError(e);
					return false;
				}
			}
		}

		string GetDataByJson<T>(T orgData)
		{	
			string activeData = string.Empty;
			activeData = BattleDebugUtils.ReadDataFile(GetSelectedDataPath());
			// On an empty or missing file, the original data is serialized and saved to the build
			// path, then used as is.
			if (string.IsNullOrEmpty(activeData))
			{
				string json = BattleDebugUtils.DataToJson<T>(orgData);
				BattleDebugUtils.CreateDataFile(BattleDebugUtils.BuildPath, json);
				activeData = json;
			}
			
			return activeData;
		}

		public string GetSelectedDataPath()
		{
			// The config file holds the data file path; an empty config falls back to the build
			// path.
			string path = BattleDebugUtils.ReadDataFile(BattleDebugUtils.ParameterConfigPath);

			if (string.IsNullOrEmpty(path))
			{
				return BattleDebugUtils.BuildPath;
			}
			
			// Line breaks are stripped so a trailing newline in the config file does not break the
			// path.
			return path.Replace("\r", string.Empty).Replace("\n", string.Empty);
		}

		public void ChangeStatus(Status status)
		{
			DebugStatus = status;
		}

		public string GetDataDirectory()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(BattleDebugUtils.DataDir);

			if (!string.IsNullOrEmpty(StageId))
			{
				sb.Append("/");
				sb.Append(StageId);
			}

			return sb.ToString();
		}
	}
}
