using UnityEngine;

/// <summary>
/// キャラシャドウ用定義
/// </summary>
public class CharacterShadyDefine : ScriptableObject
{
	/// <summary>
	/// 目テクスチャ
	/// </summary>
	public Texture2D overrideEyeTex;

	/// <summary>
	/// 黒化スキンテクスチャ
	/// </summary>
	public Texture2D darkSkinTex;
}
