using System.Collections.Generic;
using UnityEngine;

namespace Character
{
    /// <summary>
    /// Base of the looks laid over a character model's materials (ancient, dark, shady...). The
    /// merged model calls OnInitialize once its materials exist, OnUpdate/OnLateUpdate every frame
    /// and Validate first when SetDirty asked for the materials to be set up again; Reset puts the
    /// original shaders back.
    /// </summary>
    public abstract class CharacterOverrideShaderBase : MonoBehaviour
    {
        /// <summary>
        /// The model this look is on.
        /// </summary>
        public CharacterModelController controller { get; private set; }

        /// <summary>
        /// True from SetDirty until the next OnUpdate.
        /// </summary>
        public bool validate { get; private set; }

        public void Initialize(CharacterModelController controller)
        {
            this.controller = controller;
        }

        public void SetDirty()
        {
            this.validate = true;
        }

        public virtual void OnInitialize(IEnumerable<MaterialData> materials)
        {
        }

        public virtual void OnUpdate(IEnumerable<MaterialData> materials)
        {
            this.validate = false;
        }

        public virtual void OnLateUpdate(IEnumerable<MaterialData> materials)
        {
        }

        public virtual void Validate(IEnumerable<MaterialData> materials)
        {
            OnInitialize(materials);
            OnUpdate(materials);
        }

        public virtual void Reset(IEnumerable<MaterialData> materials)
        {
            if (materials == null)
            {
                return;
            }
            foreach (var m in materials)
            {
                m.ResetShader();
            }
        }

        /// <summary>
        /// Called when the model is shown or hidden.
        /// </summary>
        public virtual void OnModelActive(bool active)
        {
        }

        /// <summary>
        /// Keeps a look found by its original shader's name with a part put in after the first
        /// four characters ("Toon/Skin" with "/Dark" gives "Toon/Dark/Skin"), found once per shader.
        /// </summary>
        protected static Shader FindOverrideShader(Dictionary<Shader, Shader> shaderMap, Shader originalShader, string insert)
        {
            Shader shader;
            if (!shaderMap.TryGetValue(originalShader, out shader))
            {
                shader = Shader.Find(originalShader.name.Insert(4, insert));
                shaderMap.Add(originalShader, shader);
            }
            return shader;
        }
    }
}
