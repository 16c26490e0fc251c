/*
 * Swaps each character material to an "Ancient" variant shader and drives a flickering noise
 * effect on it. OnInitialize resolves the variant per original shader through a cache, binds the
 * noise texture from a resource asset, sets each material's noise strength, and then pushes the
 * first noise parameters. OnLateUpdate and Validate call UpdateParameter, which at random short
 * intervals picks new noise offsets and writes the shared param vector to every material.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Character
{
    public class CharacterAncientShader : CharacterOverrideShaderBase
    {
        /// <summary>
        /// UpdateParameter overwrites x and y with random offsets; z and w keep their configured
        /// values and go to the shader with them.
        /// </summary>
        public Vector4 param = new Vector4(0, 0, 1.5f, 0.04f);
        public float noizePower = 0.25f;
        public int maxFrame = 3;   // 色キープフレーム数

        /// <summary>
        /// Seconds since the last noise change. nextUpdateTime starts at 0, so the first
        /// UpdateParameter call, made at the end of OnInitialize, always applies parameters.
        /// </summary>
        private float elapsedTime = 0f;
        private float nextUpdateTime = 0f;

        // シェーダ変換テーブル
        private Dictionary<Shader, Shader> _shaderMap = new Dictionary<Shader, Shader>();

        // 初期化
        public override void OnInitialize(IEnumerable<MaterialData> materials)
        {
            // Loaded on each initialization; its noizeTex is bound to every material in the loop
            // below.
            var Define = Resources.Load<CharacterAncientDefine>("CharacterOverrideShader/ShaderDefine/CharacterAncientDefine");

            if (materials != null)
            {
                // 古代風シェーダ情報
                foreach (var m in materials)
                {
                    // The variant name is the original name with "/Ancient" inserted after its
                    // first four characters, so "Abcd/Body" becomes "Abcd/Ancient/Body". Each
                    // result is cached per original shader, so the name lookup happens once per
                    // shader.
                    Shader shader = null;

                    // 対応シェーダ情報を取得
                    if (_shaderMap.TryGetValue(m.originalShader, out shader))
                    {
                        // 見つかった
                    }
                    else
                    {
                        // ファイル名の4文字目に /Ancient を追加返還
                        shader = Shader.Find(m.originalShader.name.Insert(4, "/Ancient"));

                        // 新しい組み合わせを登録
                        _shaderMap.Add(m.originalShader, shader);
                    }
                   
                    // シェーダ上書き
                    m.SetOverrideShader(shader);

                    // マテリアル固有の上書きパラメータを適用
                    m.material.SetTexture(PropertyId.NOIZE_TEX, Define.noizeTex);

                    // フェイス部分は、ノイズの強度を 50％に下げる
                    if (m.childResourceType == ChildResourceType.FACE && m.type == MaterialType.SKIN)
                    {
                        // Skin on the face gets half strength, so the default 0.25 becomes 0.125.
                        m.material.SetFloat(PropertyId.NOIZE_POWER, this.noizePower * 0.5f);
                    }
                    else
                    {
                        m.material.SetFloat(PropertyId.NOIZE_POWER, this.noizePower);
                    }
                }
            }

            UpdateParameter(materials);
        }

        public override void OnUpdate(IEnumerable<MaterialData> materials)
        {
            base.OnUpdate(materials);
        }

        /// <summary>
        /// アップデートの後に処理するもの
        /// </summary>
        /// <param name="materials"></param>
        public override void OnLateUpdate(IEnumerable<MaterialData> materials)
        {
            // ノイズ更新
            UpdateParameter(materials);
        }


        private void UpdateParameter(IEnumerable<MaterialData> materials)
        {
            elapsedTime += Time.deltaTime;

            if (elapsedTime >= nextUpdateTime)
            {
                elapsedTime = 0f;
                // The next interval is random between 1/30 s and 1/10 s (about 0.033 to 0.1 s), so
                // the pattern changes at irregular moments.
                nextUpdateTime = Random.Range(1f / 30, 1f / 10);

                // With null materials the timer still resets, but no parameters are written.
                if (materials != null)
                {
                    param.x = Random.Range(0f, 1f);
                    param.y = Random.Range(0f, 1f);
                    foreach (var m in materials)
                    {
                        // 色数はフレーム跨ぎで面の内容が一致しないように作用しているので、そのままにしておく。
                        m.material.SetVector(PropertyId.NOIZE_PARAM, param);
                    }
                }
            }
        }

        public override void Validate(IEnumerable<MaterialData> materials)
        {
            // Inspektor toggle operation
            if (!Application.isPlaying)
            {
                return;
            }
            UpdateParameter(materials);
            OnUpdate(materials);
        }
    }
}
