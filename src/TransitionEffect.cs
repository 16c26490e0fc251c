/*
 * Feeds a transition shader from inspector values. OnEnable builds a fresh hidden material and
 * hands it to the first UITexture, RawImage or Renderer found on the object. Update then writes
 * the textures and a rect vector into it each frame, using the NGUI draw call's dynamic material
 * instead when one exists.
 */
using UnityEngine;
using UnityEngine.UI;
using TalsaRa;

[ExecuteInEditMode]
public class TransitionEffect : MonoBehaviourExtend {
	public Texture mainTexture;
	public Texture targetTexture;
	public Texture ruleTexture;
	public bool flip;
	public float power;
	[Range(0, 1)]
	public float range;

	Material _material;
	UITexture _ngui;

	void OnEnable()
	{
		// Any previous material is destroyed first, so repeated enables do not pile up materials.
		DestroyImmediateAndReleaseReference(ref _material);
		_material = new Material( Shader.Find("Dalnomex/TransitionShader") );
		_material.hideFlags = HideFlags.HideAndDontSave;
        //NGUI Unlitシェーダー用
        _ngui = GetComponent<UITexture>();
        if (_ngui != null)
        {
            _ngui.material = _material;
            return;
        }
        // uGUI RawImage用
        var rawImage = GetComponent<RawImage>();
        if (rawImage != null)
        {
            rawImage.material = _material;
            return;
        }

        var renderer = GetComponent<Renderer>();
		if (renderer != null)
		{
			renderer.material = _material;
		}
	}

	void OnDisable ()
	{
		DestroyImmediateAndReleaseReference(ref _material);
	}

	void Update()
	{
		var mat = _material;
		if (_ngui != null && _ngui.drawCall != null && _ngui.drawCall.dynamicMaterial != null)
		{
			mat = _ngui.drawCall.dynamicMaterial;
		}
		if (mat != null)
		{
			UpdateMaterial(mat);
		}
	}

	void UpdateMaterial(Material mat)
	{
        if (mat != null)
        {
			// flip swaps the two textures and, below, reverses range, so the transition runs
			// backwards.
			if (flip) {
				mat.SetTexture (PropertyId.MAIN_TEXTURE, targetTexture);
				mat.SetTexture (PropertyId.TARGET_TEXTURE, mainTexture);
			} else {
				mat.SetTexture(PropertyId.MAIN_TEXTURE, mainTexture);
				mat.SetTexture(PropertyId.TARGET_TEXTURE, targetTexture);
			}
			mat.SetTexture (PropertyId.RULE_TEXTURE, ruleTexture);
			// x = (power+1)*r - power, where r is range, or 1 - range when flipped; for power 0.5,
			// x runs from -0.5 at r 0 to 1 at r 1.
			mat.SetVector (PropertyId.RECT, new Vector4((power + 1) * (flip ? range * -1 + 1 : range) - power, 0, power, 1));
        }
	}
}
