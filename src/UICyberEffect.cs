/*
 * Pushes two textures, a color, two floats and the CYBER_ON keyword into the material of the
 * UIWidget on the same GameObject whenever the component is enabled or a property setter runs.
 * Disabling turns only the keyword off, leaving the textures and values on the material.
 */
using UnityEngine;

/// <summary>
/// UIのテクスチャにサイバー演出(走査線とノイズ)を掛けるエフェクト.
/// 有効な間だけ、同じオブジェクトのウィジェットのマテリアルに設定値を渡す.
/// </summary>
[RequireComponent(typeof(UIWidget))]
public class UICyberEffect : MonoBehaviour
{
	private const string KEYWORD_CYBER = "CYBER_ON";

	[SerializeField]
	private Texture2D _lineTexture = null;

	[SerializeField]
	private Texture2D _noiseTexture = null;

	[SerializeField]
	private Color _cyberColor = Color.white;

	[SerializeField]
	private float _lineSize = 1f;

	[SerializeField]
	private float _lineSpeed = 1f;

	private UIWidget _widget = null;

	public Texture2D LineTexture
	{
		get { return _lineTexture; }
		// Each setter stores the value and reapplies; while disabled it only stores, and OnEnable
		// applies the stored values later.
		set { _lineTexture = value; Apply(); }
	}

	public Texture2D NoiseTexture
	{
		get { return _noiseTexture; }
		set { _noiseTexture = value; Apply(); }
	}

	public Color CyberColor
	{
		get { return _cyberColor; }
		set { _cyberColor = value; Apply(); }
	}

	public float LineSize
	{
		get { return _lineSize; }
		set { _lineSize = value; Apply(); }
	}

	public float LineSpeed
	{
		get { return _lineSpeed; }
		set { _lineSpeed = value; Apply(); }
	}

	private Material targetMaterial
	{
		get
		{
			if (_widget == null)
			{
				_widget = GetComponent<UIWidget>();
			}
			// Without a UIWidget this gives null, and Apply and OnDisable then do nothing.
			return (_widget != null) ? _widget.material : null;
		}
	}

	private void OnEnable()
	{
		Apply();
	}

	private void OnDisable()
	{
		Material material = targetMaterial;
		if (material != null)
		{
			material.DisableKeyword(KEYWORD_CYBER);
		}
	}

	/// <summary>
	/// 現在の設定値をマテリアルに反映する. 無効な間は何もしない.
	/// </summary>
	private void Apply()
	{
		if (!enabled)
		{
			return;
		}

		Material material = targetMaterial;
		if (material == null)
		{
			return;
		}

		// These names must match the shader's property names; for names the shader lacks, Unity's
		// setters have no visible effect.
		material.SetTexture("_LineTex", _lineTexture);
		material.SetTexture("_NoiseTex", _noiseTexture);
		material.SetColor("_CyberColor", _cyberColor);
		material.SetFloat("_LineSize", _lineSize);
		material.SetFloat("_LineSpeed", _lineSpeed);
		material.EnableKeyword(KEYWORD_CYBER);
	}
}
