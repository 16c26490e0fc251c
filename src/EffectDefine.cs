/*
 * Holds one effect's settings as a Unity asset: position, rotation and scale offsets, how parent
 * scale applies, bone names, tint color, prefab and a singleton layer. The class itself only
 * stores values.
 */
using System;
using UnityEngine;

public class EffectDefine : ScriptableObject
{
	
	public enum ScaleMode
	{
		CASCADE,
		FIT_MIN,
		FIT_MAX,
		IGNORE_PARENT_SCALE
	}

	public Vector3 position;

	public Vector3 rotation;

	public Vector3 scale;

	[Obsolete("use scaleMode")]
	[Header("親階層のスケール値をできるだけ無視する(1.7.xまで)")]
	public bool ignoreParentScale;

	[Header("親階層のスケール値の影響")]
	public ScaleMode scaleMode;

	public string effectName;

	[Header("エフェクトの発生ボーン名")]
	public string container;

	[Header("エフェクトを向ける方向")]
	public string lookAtBone;

	[Header("Look At Bone を攻撃対象から検索するか")]
	public bool lookAtAnother;

	public Vector4 color;

	public GameObject prefab;

	public bool isLossyScaleCustom;

	[Header("0以外を設定するとOnAllEffectDestroyを無視します。")]
	public int singletonLayer;

	/// <summary>
	/// Any nonzero singletonLayer, positive or negative, makes this true; 0 makes it false.
	/// </summary>
	public bool isSingletonEffect
	{
		get
		{
			return singletonLayer != 0;
		}
	}
}
