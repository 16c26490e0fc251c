/*
 * Wraps one material with its renderer, a type classified from its shader name, and its starting
 * shader. The constructor classifies the material, reloads its shader by name, sets the sphere
 * keyword and records that shader, so ResetShader can undo SetOverrideShader. UpdateRenderQueue
 * orders draws by type and SetHeadForward passes a direction vector to the material.
 */
using UnityEngine;

namespace Character
{
    /**
     * ------------------------------------------------------------
     * Material Data マテリアルデータクラス
     * ------------------------------------------------------------
     */
    public class MaterialData
    {
        public Material material { get; private set; }		/// 使用マテリアル
        public Renderer renderer { get; private set; }		/// 使用レンダラー
        public MaterialType type { get; private set; }		/// マテリアルタイプ
        public ChildResourceType childResourceType { get;  private set; }		/// 適用リソースタイプ

        public Shader originalShader { get { return _originalShader; } }
        private Shader _originalShader;		/// 初期時のシェーダー

        public MaterialData(ChildResourceData data, Material mat, Renderer ren = null)
        {
            material = mat;
            renderer = ren;

            // シェーダ名からマテリアルタイプを判定
            string name = material.shader.name;
            // The first match wins, so HairFront is tested before Hair and EyeBase before Eye, as
            // those names also contain the shorter word; a name matching none leaves type at the
            // enum's default.
            if (name.Contains("Opaque"))
            {
                type = MaterialType.OPAQUE;
            }
            else if (name.Contains("Skin"))
            {
                type = MaterialType.SKIN;
            }
            else if (name.Contains("Cutout"))
            {
                type = MaterialType.CUTOUT;
            }
            else if (name.Contains("HairFront"))
            {
                type = MaterialType.HAIR_FRONT;
            }
            else if (name.Contains("Hair"))
            {
                type = MaterialType.HAIR;
            }
            else if (name.Contains("EyeBase"))
            {
                type = MaterialType.EYE_BASE;
            }
            else if (name.Contains("Eye"))
            {
                type = MaterialType.EYE;
            }
            else if (name.Contains("Transparent"))
            {
                type = MaterialType.TRANSPARENT;
            }

            // シェーダーを発見
            material.shader = Shader.Find(name);
            // ENABLE_SPHERE follows whether the SPHERE_CUBE texture is set; materials without that
            // property keep their keywords untouched.
            if (material.HasProperty(PropertyId.SPHERE_CUBE))
            {
                Texture sphere = material.GetTexture(PropertyId.SPHERE_CUBE);
                if (sphere != null)
                {
                    material.EnableKeyword("ENABLE_SPHERE");
                }
                else
                {
                    material.DisableKeyword("ENABLE_SPHERE");
                }
            }

            // With no data, childResourceType keeps its default value.
            if (data != null)
            {
                childResourceType = data.type;
            }

            // Captured after the Shader.Find lookup, so ResetShader restores the looked-up shader.
            _originalShader = material.shader;
        }

        /// <summary>
        /// シェーダーを差し替える
        /// </summary>
        /// <param name="shader"></param>
        public void SetOverrideShader(Shader shader)
        {
            // Leaves _originalShader unchanged, so ResetShader can still restore it.
            material.shader = shader;
        }

        /// <summary>
        /// シェーダーをリセットする
        /// </summary>
        public void ResetShader()
        {
            material.shader = _originalShader;
        }

        /// <summary>
        /// レンダーキューを更新する
        /// </summary>
        /// <param name="startQueue"></param>
        public void UpdateRenderQueue(int startQueue)
        {
            // Offset from startQueue by type: with startQueue 2000, EYE_BASE gets 2001, EYE 2002,
            // HAIR_FRONT 2003, HAIR 2004, TRANSPARENT 2005, and every other type stays at 2000, so
            // HAIR_FRONT draws before HAIR.
            int queue = 0;
            switch (type)
            {
                case MaterialType.EYE_BASE:
                    queue = 1;
                    break;
                case MaterialType.EYE:
                    queue = 2;
                    break;
                case MaterialType.HAIR:
                    queue = 4;
                    break;
                case MaterialType.HAIR_FRONT:
                    queue = 3;
                    break;
                case MaterialType.TRANSPARENT:
                    queue = 5;
                    break;
            }
            material.renderQueue = (startQueue + queue);
        }

        /// <summary>
        /// 顔の正面方向情報を更新する
        /// </summary>
        /// <param name="forward"></param>
        public void SetHeadForward(Vector4 forward)
        {
            // This vector stays on the material after ResetShader, which only swaps the shader.
            material.SetVector(PropertyId.CHARACTER_DIRECTION, forward);
        }
    }
}
