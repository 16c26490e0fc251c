/*
 * Renders an animated overlay on the main camera's target with a shader and rule texture taken
 * from a resources asset. The base Awake builds the material and OnAwake binds the rule texture.
 * Update animates a float each frame, and OnUpdateCommand records blits that pass the target
 * through a temporary texture.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class CharacterShadyPostEffect : MainCameraPostEffectParamBase
{

    protected override Shader shader
    {
        get { return define.shadyEffectShader; }
    }

    private ShadyPostEffectDefine define
    {
        // Resources.Load runs on every access, so both shader and OnAwake trigger a load.
        get{ return Resources.Load<ShadyPostEffectDefine>("CharacterOverrideShader/ShaderDefine/ShadyPostEffectDefine"); }
    }

    public override int order
    {
        get{ return 0; }
    }

    int stencilID;

	public void Update()
	{
		// At Time.time = 10 this is 3 plus a noise sample, so it climbs steadily with slight
		// jitter.
		material.SetFloat(PropertyId.VALUE, Time.time * 0.3f + Mathf.PerlinNoise(0, Time.time));
	}

    protected override void OnAwake()
    {
        material.SetTexture(PropertyId.RULE_TEXTURE, define.ruleTex);
    }

    public override void OnUpdateCommand(CommandBuffer commandBuffer)
    {
        int tempTexID = Shader.PropertyToID("ShadyRTTemp");
        commandBuffer.GetTemporaryRT(tempTexID, targetTexture.width, targetTexture.height, 0);
        commandBuffer.Blit(target, tempTexID);
        // The temporary texture becomes the color target, and target supplies the depth buffer.
        commandBuffer.SetRenderTarget(tempTexID, target);
        // Pass 0 draws the overlay from target onto the temporary texture, which is then copied back to target.
        commandBuffer.Blit(target, BuiltinRenderTextureType.CurrentActive, material, 0);
        commandBuffer.Blit(tempTexID, target);
        commandBuffer.ReleaseTemporaryRT(tempTexID);
    }

    public void SetStencilID(int stencilID)
    {
        this.stencilID = stencilID;
        material.SetInt("_StencilID", stencilID);
    }
}
