/*
 * Holds one inspector-assigned UIImage and exposes it read-only.
 */
using UnityEngine;

namespace ScriptEngine.Story
{
    public class UIImageContainer : UIElement<StoryEngine>
    {
        // Field / Property
        [SerializeField] UIImage _image = null;
        public UIImage Image => _image;
    }
}
