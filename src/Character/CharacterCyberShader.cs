/*
 * Swaps each character material to a cyber variant chosen by its MaterialType, and feeds the line
 * and noise textures and the colour to it. OnInitialize sets these once per material. OnUpdate
 * then advances one shared time value and writes it to every material each frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Character
{
    /// <summary>
    /// サイバーシェーダー: lines scroll over the model in the cyber colour. Each material gets the
    /// opaque, transparent or cutout variant after its own kind.
    /// </summary>
    public class CharacterCyberShader : CharacterOverrideShaderBase
    {
        /// <summary>
        /// The property ids are looked up once, so the per-frame SetFloat avoids string lookups.
        /// </summary>
        private static readonly int LINE_TEX = Shader.PropertyToID("_LineTex");
        private static readonly int NOISE_TEX = Shader.PropertyToID("_NoiseTex");
        private static readonly int CYBER_COLOR = Shader.PropertyToID("_CyberColor");
        private static readonly int CYBER_TIME = Shader.PropertyToID("_CyberTime");

        public Shader opaqueShader;
        public Shader transparentShader;
        public Shader cutoutShader;
        public Texture2D lineTexture;
        public Texture2D noiseTexture;
        public float speed = 0.1f;
        public Color cyberColor = Color.white;

        private float _time;

        public override void OnInitialize(IEnumerable<MaterialData> materials)
        {
            if (materials == null)
            {
                return;
            }
            foreach (var m in materials)
            {
                Shader shader;
                switch (m.type)
                {
                    case MaterialType.TRANSPARENT: shader = this.transparentShader; break;
                    case MaterialType.CUTOUT: shader = this.cutoutShader; break;
                    // Every type other than transparent or cutout gets the opaque variant.
                    default: shader = this.opaqueShader; break;
                }
                // A missing shader leaves the original in place, but the properties below are
                // still set.
                if (shader != null)
                {
                    m.SetOverrideShader(shader);
                }
                m.material.SetTexture(LINE_TEX, this.lineTexture);
                m.material.SetTexture(NOISE_TEX, this.noiseTexture);
                m.material.SetColor(CYBER_COLOR, this.cyberColor);
            }
        }

        public override void OnUpdate(IEnumerable<MaterialData> materials)
        {
            base.OnUpdate(materials);
            if (materials == null)
            {
                return;
            }
            // Advances by speed per second: the default of 0.1 adds 0.1 each second whatever the
            // frame rate. The value is never reset.
            _time += Time.deltaTime * this.speed;
            foreach (var m in materials)
            {
                m.material.SetFloat(CYBER_TIME, _time);
            }
        }
    }
}
