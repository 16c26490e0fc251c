//----------------------------------------
// Localize.cs
//   NGUIのLocalizeをマネージメントする
//----------------------------------------
using UnityEngine;
using System;

using TalsaRa;

/// <summary>
/// A persistent singleton over NGUI's Localization. It sets the language once at Awake, and its Get
/// methods return an empty string rather than null for a missing key.
/// </summary>
public class Localize : MonoBehaviourSingleton<Localize>
{
	//==============================================================================
	// Public Functions
	//==============================================================================
	public static string Get(string key, params object[] args)
	{
		// A missing key formats the empty string, so the result is also empty.
		return String.Format(Instance._Get(key), args);
	}

	public static string Get(string key)
	{
		return Instance._Get(key);
	}

	public static string GetOrDefault(string key, string defaultValue)
	{
		// The existence check lets a missing key return the default instead of an empty string.
		if (Localization.Exists(key))
		{
			return Get(key);
		}
		else
		{
			return defaultValue;
		}
	}

	/// <summary>
	/// The default is returned as given, without args being applied to it.
	/// </summary>
	public static string GetOrDefault(string key, string defaultValue, params object[] args)
	{
		if (Localization.Exists(key))
		{
			return Get(key, args);
		}
		else
		{
			return defaultValue;
		}
	}

	//==============================================================================
	// Private / Protected Functions
	//==============================================================================
	protected override void OnAwake()
	{
		GameObject.DontDestroyOnLoad(this.gameObject);
		Localization.language = GameDefine.GetLanguage();
	}

	private string _Get(string key)
	{
		string result = Localization.Get(key);
		// A null lookup result becomes string.Empty, so callers never receive null.
		if (result != null) { return result; }

		return string.Empty;
	}
}
