using UnityEngine;

/// <summary>
/// シャーディ用のポストエフェクト定義
/// </summary>
public class ShadyPostEffectDefine : ScriptableObject
{

	/// <summary>
	/// シャドウマスク用テクスチャ
	/// </summary>
	/// <remarks>
	///   output.shadowMask
	///     .r 領域 0=キャラクター 1=背景
	///     .g 0=キャラクターに当たってない 1=キャラクターに当たった
	///     .b 0=陰 1=陰ではないもの
	///     .a マスクしていい = 1 / マスクしてはいけない = 0
	/// </remarks>
	public Texture2D ruleTex;

	/// <summary>
	///  シャドウ用の屈折エフェクトシェーダー
	/// </summary>
	public Shader shadyEffectShader;
}
