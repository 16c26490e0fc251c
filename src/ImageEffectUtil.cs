using UnityEngine;

/// <summary>
/// Image effects done on render textures outside the camera (the story's blurred backgrounds).
/// </summary>
public class ImageEffectUtil
{
	private static ImageEffectUtil _instance;

	public static ImageEffectUtil Instance
	{
		get { return _instance ?? (_instance = new ImageEffectUtil()); }
	}

	private static readonly int PARAMETER = Shader.PropertyToID("_Parameter");

	private Material _blurMaterial;

	/// <summary>
	/// Blurs the texture in place: it is shrunk by 2^downsample, blurred vertically and
	/// horizontally blurIterations times with a spread growing from blurSize, and drawn back. The
	/// SGX passes of the blur shader are used when useSgxGauss is set.
	/// </summary>
	public void ApplyBlur(RenderTexture target, int downsample, float blurSize, int blurIterations, bool useSgxGauss)
	{
		if (_blurMaterial == null)
		{
			_blurMaterial = new Material(Shader.Find("Hidden/FastBlur"));
			_blurMaterial.hideFlags = HideFlags.DontSave;
		}

		float widthMod = 1.0f / (1 << downsample);
		_blurMaterial.SetVector(PARAMETER, new Vector4(blurSize * widthMod, -blurSize * widthMod, 0.0f, 0.0f));

		int width = target.width >> downsample;
		int height = target.height >> downsample;
		RenderTexture rt = RenderTexture.GetTemporary(width, height, 0, target.format);
		Graphics.Blit(target, rt, _blurMaterial, 0);

		int passOffset = useSgxGauss ? 2 : 0;
		for (int i = 0; i < blurIterations; i++)
		{
			float iterationOffset = i * 1.0f;
			_blurMaterial.SetVector(PARAMETER, new Vector4(blurSize * widthMod + iterationOffset, -blurSize * widthMod - iterationOffset, 0.0f, 0.0f));

			// vertical
			RenderTexture rt2 = RenderTexture.GetTemporary(width, height, 0, target.format);
			Graphics.Blit(rt, rt2, _blurMaterial, 1 + passOffset);
			RenderTexture.ReleaseTemporary(rt);
			rt = rt2;

			// horizontal
			rt2 = RenderTexture.GetTemporary(width, height, 0, target.format);
			Graphics.Blit(rt, rt2, _blurMaterial, 2 + passOffset);
			RenderTexture.ReleaseTemporary(rt);
			rt = rt2;
		}

		Graphics.Blit(rt, target);
		RenderTexture.ReleaseTemporary(rt);
	}
}
