/*
 * Sets the texture and tint of the RawImage on the same GameObject; RequireComponent keeps that
 * component present, and it is looked up on first use and cached.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ScriptEngine
{
    /// <summary>
    /// An image part showing a texture.
    /// </summary>
    [RequireComponent(typeof(RawImage))]
    public class UIImage : UIElement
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

        public void SetTexture(Texture texture)
        {
            Target.texture = texture;
        }

        public void SetColor(Color color)
        {
            Target.color = color;
        }
    }
}
