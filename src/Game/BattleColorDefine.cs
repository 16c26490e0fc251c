using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Loaded from Resources each time a model is built; cyber settings are looked up per enemy
	/// shader type.
	/// </summary>
	public class BattleColorDefine : ScriptableObject 
	{

        /// <summary>
        /// サイバーカラー設定
        /// </summary>
        [Serializable]
        public class CyberColor
        {
            /// <summary>
            /// シェーダーの種類
            /// </summary>
            public GameEnum.EnemyShader shaderType;

            /// <summary>
            /// サイバーシェーダー・不透明
            /// </summary>
            public Shader cyberShaderOpaque;

            /// <summary>
            /// サイバーシェーダー・半透明
            /// </summary>
            public Shader cyberShaderTransparent;

            /// <summary>
            /// サイバーシェーダー・カットアウト
            /// </summary>
            public Shader cyberShaderCutout;

            /// <summary>
            /// サイバーシェーダーカラー
            /// </summary>
            public Color cyberColor;

            /// <summary>
            /// サイバーシェーダー線テクスチャ
            /// </summary>
            public Texture2D lineTexture;

            /// <summary>
            /// サイバーシェーダーノイズテクスチャ
            /// </summary>
            public Texture2D noiseTexture;

            /// <summary>
            /// サイバーシェーダーエフェクトスピード
            /// </summary>
            public float speed = 0.1f;


            /// <summary>
            /// サイバーシェーダーの太さ
            /// </summary>
            public float lineSize = 0.06f;
        }

        /// <summary>
        /// Entries used for 3D models by the cyber look; the first entry per shader type applies.
        /// </summary>
        public List<CyberColor> cyberColors3D;
        public List<CyberColor> cyberColors2D;
	}
}
