using UnityEngine;

namespace ScriptEngine.MypageVR
{
    /// <summary>
    /// The point in VR space that the player looks at. It grows with its distance and fades by
    /// alpha.
    /// </summary>
    public class MypageVRFocusPointor : UIElement
    {
        private Vector3 _baseScale;
        private bool _isBaseScaleSet;

        /// <summary>
        /// Scales the point by the rate against its size at first use.
        /// </summary>
        public void SetScaleRate(float rate)
        {
            if (!_isBaseScaleSet)
            {
                _baseScale = transform.localScale;
                _isBaseScaleSet = true;
            }
            transform.localScale = _baseScale * rate;
        }
    }
}
