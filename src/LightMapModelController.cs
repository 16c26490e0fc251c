using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Put on a stage model that carries lightmaps for several times of day: switches the scene's
/// lightmaps to the set of the asked type.
/// </summary>
public class LightMapModelController : MonoBehaviour
{
	[Serializable]
	public class LightMapSet
	{
		public LightMapType type;
		public Texture2D[] lightmapColor;
	}

	[SerializeField] private LightMapType _defaultType = LightMapType.NOON;
	[SerializeField] private List<LightMapSet> _lightMaps = new List<LightMapSet>();

	public LightMapType currentType { get; private set; }

	/// <summary>
	/// A type the model has no lightmaps for leaves the current ones.
	/// </summary>
	public void SetLightMapType(LightMapType type)
	{
		var set = _lightMaps.Find(x => x.type == type);
		if (set == null || set.lightmapColor == null)
		{
			return;
		}
		var data = new LightmapData[set.lightmapColor.Length];
		for (int i = 0; i < data.Length; i++)
		{
			data[i] = new LightmapData();
			data[i].lightmapColor = set.lightmapColor[i];
		}
		LightmapSettings.lightmaps = data;
		currentType = type;
	}

	public void SetDefaultLightMapType()
	{
		SetLightMapType(_defaultType);
	}
}
