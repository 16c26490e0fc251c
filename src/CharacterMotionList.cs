using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Motion cache of a character model: AddCache starts loading a motion by name, isLoading tells
/// whether any is still on its way, GetMotion gives a loaded one. The loads are released with
/// this component.
/// </summary>
public class CharacterMotionList : MonoBehaviour
{
	private Dictionary<string, MotionDefine> _motions = new Dictionary<string, MotionDefine>();
	private Dictionary<string, TalsaRa.AssetLoader> _loaders = new Dictionary<string, TalsaRa.AssetLoader>();

	public bool isLoading
	{
		get
		{
			foreach (var loader in _loaders.Values)
			{
				if (loader != null && loader.IsLoading)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// A name already cached or loading is not loaded again.
	/// </summary>
	public void AddCache(string motionName)
	{
		if (string.IsNullOrEmpty(motionName) || _loaders.ContainsKey(motionName))
		{
			return;
		}
		var loader = gameObject.AddComponent<TalsaRa.AssetLoader>();
		_loaders.Add(motionName, loader);
		loader.LoadMainAsset<MotionDefine>(motionName, (isSuccess, motion) =>
		{
			if (isSuccess && motion != null)
			{
				_motions[motionName] = motion;
			}
		});
	}

	/// <summary>
	/// Null while the motion is not (yet) loaded.
	/// </summary>
	public MotionDefine GetMotion(string motionName)
	{
		MotionDefine motion;
		return motionName != null && _motions.TryGetValue(motionName, out motion) ? motion : null;
	}

	private void OnDestroy()
	{
		foreach (var loader in _loaders.Values)
		{
			if (loader != null)
			{
				Destroy(loader);
			}
		}
		_loaders.Clear();
		_motions.Clear();
	}
}
