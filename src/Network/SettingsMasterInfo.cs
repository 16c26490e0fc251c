/*
 * Indexes the settings master records by key so that typed lookups can read them. The constructor
 * fills a dictionary once, and Get looks a key up in it. The extension methods wrap Get to return
 * the int, string or bool column, logging a warning and returning the caller's default when the
 * object or the key is missing.
 */
using UnityEngine;
using System.Collections.Generic;

using Dalnomex.Api;

namespace Network
{
	public class SettingsMasterInfo 
	{
		public SettingsMasterInfo(SettingsMasterResponseDto dto)
		{
			settings = new Dictionary<string, SettingsMasterValueInfo>();
			this.dto = dto;

			// A null response or a null data list leaves the dictionary empty, so every later
			// lookup misses and the extension methods return their defaults.
			if(dto == null || dto.data == null)
			{
				return;
			}

			foreach(SettingsMasterResponseData data in dto.data)
			{
				// Dictionary.Add throws if two records share a key or a key is null, so each
				// record must carry a distinct, non-null key.
				settings.Add(data.key, new SettingsMasterValueInfo(data));
			}
		}

		private SettingsMasterResponseDto dto { get; set; }

		private Dictionary<string, SettingsMasterValueInfo> settings { get; set; }

		public bool Get(string key, out SettingsMasterValueInfo result)
		{
			settings.TryGetValue(key, out result);
			// Stored values are always newly built objects, so null here means only that the key
			// was absent.
			return result != null;
		}
	}

	public static class SettingsMasterInfoExtend
	{
		public static int GetInt(this SettingsMasterInfo setting, string key, int defaultValue = 0)
		{	
			if(setting == null)
			{
				Debug.LogWarning("SettingsMaster is not found.");
				return defaultValue;
			}

			SettingsMasterValueInfo result = null;
			if(setting.Get(key, out result))
			{
				return result.intValue;
			}
			else
			{
				Debug.LogWarning("Key:" + key + " is not found");
				return defaultValue;
			}
		}

		public static string GetString(this SettingsMasterInfo setting, string key, string defaultValue = "")
		{	
			if(setting == null)
			{
				Debug.LogWarning("SettingsMaster is not found.");
				return defaultValue;
			}
			
			SettingsMasterValueInfo result = null;
			if(setting.Get(key, out result))
			{
				return result.strValue;
			}
			else
			{
				Debug.LogWarning("Key:" + key + " is not found");
				return defaultValue;
			}
		}

		public static bool GetBool(this SettingsMasterInfo setting, string key, bool defaultValue = false)
		{	
			if(setting == null)
			{
				Debug.LogWarning("SettingsMaster is not found.");
				return defaultValue;
			}
			
			SettingsMasterValueInfo result = null;
			if(setting.Get(key, out result))
			{
				return result.boolValue;
			}
			else
			{
				Debug.LogWarning("Key:" + key + " is not found");
				return defaultValue;
			}
		}
	}

	public class SettingsMasterValueInfo
	{
		public SettingsMasterValueInfo(SettingsMasterResponseData dto)
		{
			this.dto = dto;
		}

		private SettingsMasterResponseData dto { get; set; }
		
		public string strValue { get { return dto.str_value; } }
		public int intValue { get { return dto.int_value; } }
		public bool boolValue { get { return dto.bool_value; } }
	}
}
