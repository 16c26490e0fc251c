/*
 * Gives a character the dark look. Each material's original shader is mapped to a "/Dark"
 * override, and eye and skin materials get textures from a CharacterDarkDefine resource. The
 * preset decides the eye texture.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Character
{
    /// <summary>
    /// 闇堕ちシェーダー: dark skin and glowing eyes. The preset picks the eye colour.
    /// </summary>
    public class CharacterDarkShader : CharacterOverrideShaderBase
    {
        public enum PresetType
        {
            DARK,
            DARK_BERSERK,
            DARK_PANAMA,
        }

        private static readonly int EYE_TEX = Shader.PropertyToID("_OverrideEyeTex");
        private static readonly int SKIN_TEX = Shader.PropertyToID("_DarkSkinTex");

        public PresetType preset = PresetType.DARK;

        // シェーダ変換テーブル
        private Dictionary<Shader, Shader> _shaderMap = new Dictionary<Shader, Shader>();

        /// <summary>
        /// Berserk glows red; the others yellow.
        /// </summary>
        public void OverrideByPreset(PresetType type)
        {
            this.preset = type;
            // Stores the preset and calls SetDirty. The preset is read only in OnInitialize.
            SetDirty();
        }

        public override void OnInitialize(IEnumerable<MaterialData> materials)
        {
            if (materials == null)
            {
                return;
            }
            // The define is loaded on every initialize. If it is missing, shaders are still
            // swapped but no textures are set.
            var define = Resources.Load<CharacterDarkDefine>("CharacterOverrideShader/ShaderDefine/CharacterDarkDefine");
            foreach (var m in materials)
            {
                // _shaderMap is passed in with every lookup, so the same map is reused across
                // materials and calls.
                m.SetOverrideShader(FindOverrideShader(_shaderMap, m.originalShader, "/Dark"));
                if (define == null)
                {
                    continue;
                }
                if (m.type == MaterialType.EYE)
                {
                    // DARK and DARK_PANAMA both get the yellow texture.
                    m.material.SetTexture(EYE_TEX, this.preset == PresetType.DARK_BERSERK ? define.overrideEyeRedTex : define.overrideEyeYellowTex);
                }
                else if (m.type == MaterialType.SKIN)
                {
                    m.material.SetTexture(SKIN_TEX, define.darkSkinTex);
                }
            }
        }
    }
}
