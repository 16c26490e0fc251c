/*
 * Reads and replaces the texture of the RawImage on the same GameObject; the component, kept
 * present by RequireComponent, is looked up on the first use of Target and reused after that.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ScriptEngine
{
    /// <summary>
    /// A part showing any texture, render textures included.
    /// </summary>
    [RequireComponent(typeof(RawImage))]
    public class UIRawImage : UIElement
    {
        private RawImage _target;

        public RawImage Target
        {
            get
            {
                if (_target == null)
                {
                    _target = GetComponent<RawImage>();
                }
                return _target;
            }
        }

        public Texture GetTexture()
        {
            return Target.texture;
        }

        public void SetTexture(Texture texture)
        {
            Target.texture = texture;
        }
    }
}
