using UnityEngine;

/// <summary>
/// Shaderのプロパティを高速に参照する為のIDクラス
/// </summary>
public static class PropertyId {
	/// <summary>uv</summary>
	public static readonly int MAIN_TEXTURE_UV = Shader.PropertyToID("_MainTex_ST");
	/// <summary>色</summary>
	public static readonly int COLOR = Shader.PropertyToID("_Color");
	/// <summary>色</summary>
	public static readonly int MULTIPLY_COLOR = Shader.PropertyToID("_MultiplyColor");
	/// <summary>色</summary>
	public static readonly int ADD_COLOR = Shader.PropertyToID("_AddColor");
	/// <summary>色</summary>
	public static readonly int MULTIPLY_OUTLINE_COLOR = Shader.PropertyToID("_MultiplyOutlineColor");
	/// <summary>カメラの視野角</summary>
	public static readonly int CAMERA_FOV = Shader.PropertyToID("_CAMERA_FOV");
	/// <summary>キャラクターの向き</summary>
	public static readonly int CHARACTER_DIRECTION = Shader.PropertyToID("_CharacterDirection");
	/// <summary>ほっぺ用テクスチャ</summary>
	public static readonly int DEF_TEXTURE = Shader.PropertyToID("_DefTex");
	/// <summary>視線によるやつ</summary>
	public static readonly int HEAD_MATRIX = Shader.PropertyToID("_HeadMatrix");
	/// <summary>HighLight係数</summary>
	public static readonly int HIGH_LIGHT_LEVEL = Shader.PropertyToID("_HighLightLevel");
	/// <summary>ライト姿勢</summary>
	public static readonly int HIGH_LIGHT_MATRIX = Shader.PropertyToID("_HighLightMatrix");
	/// <summary>ライトマップ</summary>
	public static readonly int LIGHT_MAP = Shader.PropertyToID("_LightMap");
	/// <summary>メインテクスチャ</summary>
	public static readonly int MAIN_TEXTURE = Shader.PropertyToID("_MainTex");
	/// <summary>二枚目のテクスチャ</summary>
	public static readonly int MAIN_TEXTURE_TARGET = Shader.PropertyToID("_MainTexTarget");
	/// <summary>アウトライン色</summary>
	public static readonly int OUTLINE_COLOR = Shader.PropertyToID("_OutlineColor");
	/// <summary>定義系</summary>
	public static readonly int NOIZE_PARAM = Shader.PropertyToID("_NoizeParam");
	/// <summary>定義系</summary>
	public static readonly int NOIZE_POWER = Shader.PropertyToID("_NoizePower");
	/// <summary>定義系</summary>
	public static readonly int NOIZE_TEX = Shader.PropertyToID("_NoizeTex");
	/// <summary>不透明度</summary>
	public static readonly int OVERLAY_ALPHA = Shader.PropertyToID("_OverlayAlpha");
	/// <summary>オーバーレイの座標変換</summary>
	public static readonly int OVERLAY_MATRIX = Shader.PropertyToID("_OverlayMatrix");
	/// <summary>オーバーレイの座標変換サブ</summary>
	public static readonly int OVERLAY_MATRIX_2 = Shader.PropertyToID("_OverlayMatrix2");
	/// <summary>オーバーレイテクスチャ</summary>
	public static readonly int OVERLAY_TEXTURE = Shader.PropertyToID("_OverlayTex");
	/// <summary>オーバーレイテクスチャ</summary>
	public static readonly int OVERLAY_TEXTURE_2 = Shader.PropertyToID("_OverlayTex2");
	/// <summary>矩形描画用</summary>
	public static readonly int RECT = Shader.PropertyToID("_Rect");
	/// <summary>輪郭部分の色</summary>
	public static readonly int RIM_COLOR = Shader.PropertyToID("_RimColor");
	/// <summary>ディレクションルール用テクスチャ</summary>
	public static readonly int RULE_TEXTURE = Shader.PropertyToID("_RuleTex");
	/// <summary>尺寸の用障害度</summary>
	public static readonly int SPHERE_ADD_RATIO = Shader.PropertyToID("_SphereAddRatio");
	/// <summary>カメラの姿勢（キューブ）</summary>
	public static readonly int SPHERE_CUBE = Shader.PropertyToID("_SphereCube");
	/// <summary>カメラの姿勢先（キューブ）</summary>
	public static readonly int SPHERE_CUBE_TARGET = Shader.PropertyToID("_SphereCubeTarget");
	/// <summary>尺度用障害度</summary>
	public static readonly int SPHERE_MUL_RATIO = Shader.PropertyToID("_SphereMulRatio");
	/// <summary>ステンシル</summary>
	public static readonly int STENCIL = Shader.PropertyToID("_Stencil");
	/// <summary>ステンシル比較</summary>
	public static readonly int STENCIL_COMP = Shader.PropertyToID("_StencilComp");
	/// <summary>上半身用テクスチャ</summary>
	public static readonly int SUB_TEXTURE = Shader.PropertyToID("_SubTex");
	/// <summary>ターゲットとブレンドする割合</summary>
	public static readonly int TARGET_BLEND = Shader.PropertyToID("_TargetBlend");
	/// <summary>ターゲットのテクスチャ</summary>
	public static readonly int TARGET_TEXTURE = Shader.PropertyToID("_TargetTex");
	/// <summary>色</summary>
	public static readonly int VALUE = Shader.PropertyToID("_Value");
	/// <summary>サイバー系テクスチャ</summary>
	public static readonly int CYBER_COLOR = Shader.PropertyToID("_CyberColor");
	/// <summary>サイバー系テクスチャ</summary>
	public static readonly int CYBER_TEX = Shader.PropertyToID("_CyberTex");
	/// <summary>サイバー系テクスチャ</summary>
	public static readonly int CYBER_TEX2 = Shader.PropertyToID("_CyberTex2");
	/// <summary>サイバー系テクスチャ</summary>
	public static readonly int CYBER_SLIDE = Shader.PropertyToID("_CyberParam");
	/// <summary>サイバー系テクスチャ</summary>
	public static readonly int CYBER_PARAM2 = Shader.PropertyToID("_CyberParam2");
}
