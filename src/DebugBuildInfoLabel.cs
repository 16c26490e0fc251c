/*
 * Loads a text asset from Resources asynchronously when the component starts and shows its text on
 * the UILabel attached to the same object. If the asset is missing, the label is set to an empty
 * string instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class DebugBuildInfoLabel : TalsaRa.MonoBehaviourExtend
{
	public readonly string INFO_PATH = "Debug/_DebugBuildInfo";
	
	private UILabel _Label
	{
		get
		{
			if (_cachedLabel == null)
			{
				_cachedLabel = this.GetComponentSafe<UILabel>();
			}
			return _cachedLabel;
		}
	}
	private UILabel _cachedLabel;

	IEnumerator Start()
	{
		ResourceRequest loading = Resources.LoadAsync<TextAsset>(INFO_PATH);
		yield return loading;
		
		var asset = loading.asset as TextAsset;
		if (asset == null)
		{
			_ChangeText(string.Empty);
			yield break;
		}
		
		_ChangeText(asset.text);
		loading = null;
		// The asset is unloaded only after its text has been handed to the label.
		Resources.UnloadAsset(asset);
		asset = null;
	}

	private void _ChangeText(string text)
	{
		if (_Label != null)
		{
			_Label.text = text;
		}
	}
}
