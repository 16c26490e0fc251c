using UnityEngine;
using UnityEngine.UI;

namespace ScriptEngine
{
    /// <summary>
    /// A cover over a layer, faded in and out through its Transition: ratio 0 leaves the layer
    /// uncovered, 1 covers it. A rule texture shapes the way the cover spreads.
    /// </summary>
    [RequireComponent(typeof(RawImage))]
    [RequireComponent(typeof(Transition))]
    public class UITransitionImage : UIElement
    {
        private RawImage _image;
        private Transition _transition;

        public RawImage Image
        {
            get { return _image ?? (_image = GetComponent<RawImage>()); }
        }

        public Transition Transition
        {
            get { return _transition ?? (_transition = GetComponent<Transition>()); }
        }

        public void SetColor(Color color)
        {
            Image.color = color;
        }

        public void SetTransition(Texture ruleTexture, bool isReversed, float strength, float ratio)
        {
            Transition.RuleTexture = ruleTexture;
            Transition.IsReversed = isReversed;
            Transition.Strength = strength;
            Transition.Ratio = ratio;
        }

        public void UpdateTransition(float ratio)
        {
            Transition.Ratio = ratio;
        }

        public void ResetTransition()
        {
            SetTransition(null, false, 0f, 0f);
        }
    }
}
