/*
 * Drives a rule-texture transition on a UI Graphic on the same GameObject by supplying it a
 * material built from a serialized shader. Property setters store a value and call
 * SetMaterialDirty, which makes the Graphic rebuild and call GetModifiedMaterial. That call writes
 * the rule texture and a packed coefficient vector into the private material. OnEnable creates the
 * material and OnDisable destroys it, so the Graphic falls back to its base material while the
 * component is disabled or has no shader.
 */
namespace ScriptEngine
{
    using System;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    [ExecuteInEditMode]
    public class Transition : UIBehaviour, IMaterialModifier
    {
        [SerializeField]
        private Shader _shader;
        [SerializeField]
        private Texture _ruleTexture;
        [SerializeField]
        private bool _isReversed;
        [SerializeField]
        private float _strength;
        [SerializeField, Range(0f, 1f)]
        private float _ratio;
        /// <summary>
        /// Owned by this component: created from _shader in Initialize and destroyed in OnDisable
        /// or before being recreated. While null, GetModifiedMaterial passes the base material
        /// through.
        /// </summary>
        private Material _material;
        /// <summary>
        /// Looked up only in Initialize and only when a shader is set; while null, SetMaterialDirty
        /// does nothing.
        /// </summary>
        private Graphic _graphic;

        public Texture RuleTexture
        {
            get
            {
                return this._ruleTexture;
            }
            set
            {
                this._ruleTexture = value;
                this.SetMaterialDirty();
            }
        }

        public bool IsReversed
        {
            get
            {
                return this._isReversed;
            }
            set
            {
                this._isReversed = value;
                this.SetMaterialDirty();
            }
        }

        public float Strength
        {
            get
            {
                return this._strength;
            }
            set
            {
                this._strength = Mathf.Max(0f, value);
                this.SetMaterialDirty();
            }
        }

        public float Ratio
        {
            get
            {
                return this._ratio;
            }
            set
            {
                this._ratio = Mathf.Clamp01(value);
                this.SetMaterialDirty();
            }
        }

        public Material GetModifiedMaterial(Material baseMaterial)
        {
            if (this._material == null)
            {
                return baseMaterial;
            }
            this._material.SetTexture(PropertyId.RuleTexture, this._ruleTexture);
            // Packs x as +1, or -1 when reversed, y as strength, and z as ratio minus (1 - ratio)
            // times strength. For ratio 0.5 and strength 2, z is 0.5 - 0.5 * 2 = -0.5; ratio 1
            // gives z = 1, and ratio 0 gives z = -strength.
            this._material.SetVector(PropertyId.Coefficient, new Vector4(!this._isReversed ? 1f : -1f, this._strength, this._ratio - ((1f - this._ratio) * this._strength)));
            return this._material;
        }

        private void Initialize()
        {
            if (this._shader != null)
            {
                if (this._material != null)
                {
                    UnityEngine.Object.DestroyImmediate(this._material);
                }
                this._material = new Material(this._shader);
                this._material.hideFlags = HideFlags.HideAndDontSave;
                if (this._graphic == null)
                {
                    this._graphic = base.GetComponent<Graphic>();
                }
            }
        }

        protected override void OnDisable()
        {
            if (this._material != null)
            {
                UnityEngine.Object.DestroyImmediate(this._material);
                this._material = null;
            }
            this.SetMaterialDirty();
        }

        protected override void OnEnable()
        {
            this.Initialize();
            this.SetMaterialDirty();
        }

        private void SetMaterialDirty()
        {
            if (this._graphic != null)
            {
                // Hides the Graphic entirely at ratio 0, so a zero ratio draws nothing whatever
                // the shader does.
                this._graphic.enabled = this._ratio > 0f;
                this._graphic.SetMaterialDirty();
            }
        }

        private static class PropertyId
        {
            public static readonly int Coefficient = Shader.PropertyToID("_Coefficient");
            public static readonly int RuleTexture = Shader.PropertyToID("_RuleTex");
        }
    }
}
