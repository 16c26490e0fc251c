/*
 * Gives script code read and write access to the text, color and material of a CustomText on the
 * same GameObject, which RequireComponent makes sure exists. Target looks the component up on
 * first use and caches it for later calls.
 */
namespace ScriptEngine
{
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(CustomText))]
    public class UIText : UIElement
    {
        private CustomText _target;

        public CustomText Target
        {
            get
            {
                if (this._target == null)
                {
                    this._target = base.GetComponent<CustomText>();
                }
                return this._target;
            }
        }

        public string GetText()
        {
            return this.Target.text;
        }

        public void SetColor(Color color)
        {
            this.Target.color = color;
        }

        public void SetMaterial(Material material)
        {
            this.Target.material = material;
        }

        public void SetText(string text)
        {
            this.Target.text = text;
        }
    }
}
