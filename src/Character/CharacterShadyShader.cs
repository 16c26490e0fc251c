/*
 * Gives a character the shady look. Each material's shader is mapped to a "/Shady" override and
 * written with a stencil id, and eye and skin materials get textures from a CharacterShadyDefine
 * resource. RegisterPostEffect adds a CharacterShadyPostEffect to the main camera with the same
 * stencil id. OnModelActive turns that component on and off with the model, and OnDestroy removes
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Character
{
    /// <summary>
    /// 暗黒シェーダー: dark skin and eyes, marked in the stencil so that the camera's shady post
    /// effect can ripple the screen around the character.
    /// </summary>
    public class CharacterShadyShader : CharacterOverrideShaderBase
    {
        private static readonly int EYE_TEX = Shader.PropertyToID("_OverrideEyeTex");
        private static readonly int SKIN_TEX = Shader.PropertyToID("_DarkSkinTex");
        /// <summary>
        /// The one value written to the materials and given to the post effect, so the two refer to
        /// the same stencil id.
        /// </summary>
        private const int STENCIL_ID = 2;

        private Dictionary<Shader, Shader> _shaderMap = new Dictionary<Shader, Shader>();
        private CharacterShadyPostEffect _postEffect;

        /// <summary>
        /// Adds the screen effect to the main camera, once; it is removed with this look.
        /// </summary>
        public void RegisterPostEffect()
        {
            // Guard so repeated calls add only one component.
            if (_postEffect != null)
            {
                return;
            }
            var camera = GameCameraController.Instance.GetMainCameraPostEffect();
            _postEffect = camera.gameObject.AddComponent<CharacterShadyPostEffect>();
            _postEffect.SetStencilID(STENCIL_ID);
            _postEffect.SetDirty();
        }

        public override void OnInitialize(IEnumerable<MaterialData> materials)
        {
            if (materials == null)
            {
                return;
            }
            var define = Resources.Load<CharacterShadyDefine>("CharacterOverrideShader/ShaderDefine/CharacterShadyDefine");
            foreach (var m in materials)
            {
                m.SetOverrideShader(FindOverrideShader(_shaderMap, m.originalShader, "/Shady"));
                // The stencil id is written even when the define is missing.
                m.material.SetInt("_StencilID", STENCIL_ID);
                if (define == null)
                {
                    continue;
                }
                if (m.type == MaterialType.EYE)
                {
                    m.material.SetTexture(EYE_TEX, define.overrideEyeTex);
                }
                else if (m.type == MaterialType.SKIN)
                {
                    m.material.SetTexture(SKIN_TEX, define.darkSkinTex);
                }
            }
        }

        public override void OnModelActive(bool active)
        {
            // Does nothing until RegisterPostEffect has run.
            if (_postEffect != null)
            {
                _postEffect.enabled = active;
                _postEffect.SetDirty();
            }
        }

        private void OnDestroy()
        {
            if (_postEffect != null)
            {
                // Removes the component from the camera object, not just this reference.
                Destroy(_postEffect);
                _postEffect = null;
            }
        }
    }
}
