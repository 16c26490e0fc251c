/*
 * Turns an overdraw texture layer on for a chosen set of renderer materials and keeps its shader
 * inputs current every frame. EnableOverdraw replaces the material list and texture. It switches
 * the ENABLE_OVERDRAW keyword off on the old materials and on for the new ones, and resets tiling,
 * offset, position and rotation. While a non-empty list and a texture are held, LateUpdate pushes
 * the texture, a UV tiling/offset vector and a transform matrix into each material.
 * DisableOverdraw reverses this, but only when given the texture currently in use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Character
{

    public class CharacterOverdraw : MonoBehaviour
    {
        public List<Data> data { get; private set; }

        public Texture2D texture { get; private set; }

        public Vector2 tiling { get; set; }

        public Vector2 offset { get; set; }

        public Vector3 position { get; set; }

        public Vector3 eulerRotation { get; set; }

        public void EnableOverdraw(Texture2D texture, IEnumerable<Data> list)
        {
            if (this.data == null)
            {
                this.data = new List<Data>();
            }
            else
            {
                // Old materials must lose the keyword before the list is cleared, or they would
                // keep sampling the overdraw texture.
                if (this.data.Count > 0)
                {
                    SwitchKeyword(this.data, false);
                }
                this.data.Clear();
            }

            tiling = Vector2.one;
            offset = Vector2.zero;
            position = Vector3.zero;
            eulerRotation = Vector3.zero;

            this.data.AddRange(list);
            this.texture = texture;
            SwitchKeyword(this.data, true);
        }

        public void DisableOverdraw(Texture2D texture)
        {
            // Calls for any other texture are ignored, so an owner that has been replaced cannot
            // switch off the newer overdraw.
            if (texture != this.texture)
                return;

            if (this.data != null)
            {
                if (this.data.Count > 0)
                {
                    SwitchKeyword(this.data, false);
                }
                this.data.Clear();
            }

            this.texture = null;
        }

        private void SwitchKeyword(IList<Data> list, bool enable)
        {
            if (list == null)
                return;

            for (int i = 0; i < list.Count; i++)
            {
                Material mat = list[i].GetMaterial();
                if (mat != null)
                {
                    if (enable)
                    {
                        mat.EnableKeyword("ENABLE_OVERDRAW");
                    }
                    else
                    {
                        mat.DisableKeyword("ENABLE_OVERDRAW");
                    }
                }
            }
        }

        private void LateUpdate()
        {
            // Stops pushing parameters once the texture is null or the list is empty, which is the
            // state after DisableOverdraw.
            if (this.data == null || this.data.Count == 0 || texture == null)
                return;

            UpdateParameter();
        }

        private void UpdateParameter()
        {
            // The matrix maps the root's local space into this object's local space: the root's
            // local-to-world is applied first, then this transform's world-to-local.
            var matrix = transform.worldToLocalMatrix * transform.root.localToWorldMatrix;
            // Packed as xy = tiling and zw = offset, the layout Unity uses for _ST texture
            // vectors.
            var transformUV = new Vector4(tiling.x, tiling.y, offset.x, offset.y);
            for (int i = 0; i < this.data.Count; i++)
            {
                this.data[i].Update(matrix, this.texture, transformUV);
            }
        }

        [Serializable]
        public class Data
        {
            private static readonly int OVERDRAW_TEX = Shader.PropertyToID("_OverdrawTex");
            private static readonly int OVERDRAW_TEX_ST = Shader.PropertyToID("_OverdrawTex_ST");
            private static readonly int OVERDRAW_MATRIX = Shader.PropertyToID("_OverdrawMatrix");

            public Renderer renderer;
            public Material material { get; private set; }
            public int index;

            public void Update(Matrix4x4 matrix, Texture2D tex, Vector4 transformUV)
            {
                var mat = GetMaterial();
                if (mat != null)
                {
                    mat.SetTexture(OVERDRAW_TEX, tex);
                    mat.SetMatrix(OVERDRAW_MATRIX, matrix);
                    mat.SetVector(OVERDRAW_TEX_ST, transformUV);
                }
            }

            /// <summary>
            /// Resolves the material on first use and caches it. renderer.materials returns
            /// per-renderer instances, so keyword and property changes do not touch the shared
            /// asset. An index at or past the array length leaves the result null, which both
            /// callers skip.
            /// </summary>
            public Material GetMaterial()
            {
                if (material == null && renderer != null)
                {
                    var mats = renderer.materials;
                    if (this.index < mats.Length)
                    {
                        material = mats[this.index];
                    }
                }

                return material;
            }
        }
    }

}
