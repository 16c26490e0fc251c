using UnityEngine;

/// <summary>
/// ダーク用定義
/// </summary>
public class CharacterDarkDefine : ScriptableObject
{
	/// <summary>
	/// 目（黄色）テクスチャ
	/// </summary>
	public Texture2D overrideEyeYellowTex;

	/// <summary>
	/// 目（赤）テクスチャ
	/// </summary>
	public Texture2D overrideEyeRedTex;

	/// <summary>
	/// 黒化スキンテクスチャ
	/// </summary>
	public Texture2D darkSkinTex;

}
