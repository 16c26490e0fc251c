/*
 * Exposes the VR page's Inspector-assigned UI to other code as read-only properties on a UIManager
 * subclass. The back and character-change buttons exist once for gyro mode and once for VR mode,
 * each wrapped in a UIContainer whose UIButton is fetched on every property read. The canvases,
 * focus pointer and icons are returned as stored.
 */
using UnityEngine;

namespace ScriptEngine.MypageVR
{
    using ScriptEngine.Story;
    
    public class MypageVRUIManager : UIManager
    {
#pragma warning disable 649
        /// <summary>
        /// Warning 649 is silenced because these fields are filled only by Unity serialization from
        /// the Inspector, never by code.
        /// </summary>
        [SerializeField]
        protected UIContainer gyroModeBackButtonContainer;
        [SerializeField]
        protected UIContainer gyroModeCharacterChangeButtonContainer;
        [SerializeField]
        protected UIContainer vrModeBackButtonContainer;
        [SerializeField]
        protected UIContainer vrModeCharacterChangeButtonContainer;
        [SerializeField]
        protected UIVRCanvas vrPointCanvas;
        [SerializeField]
        protected Canvas vrIconCanvas;
        [SerializeField]
        protected MypageVRFocusPointor focusPoint;
        
        [SerializeField]
        protected UnityEngine.UI.Image changeIcon;
        [SerializeField]
        protected UnityEngine.UI.Image backIcon;
#pragma warning restore 649
        
        /// <summary>
        /// GetContent runs on every read, so each container field must be assigned in the Inspector
        /// or these getters throw NullReferenceException.
        /// </summary>
        public UIButton GyroModeBackButton { get { return gyroModeBackButtonContainer.GetContent<UIButton>(); } }
        public UIButton GyroModeCharacterChangeButton { get { return gyroModeCharacterChangeButtonContainer.GetContent<UIButton>(); } }
        public UIButton VRModeBackButton { get { return vrModeBackButtonContainer.GetContent<UIButton>(); } }
        public UIButton VRModeCharacterChangeButton { get { return vrModeCharacterChangeButtonContainer.GetContent<UIButton>(); } }
        public UIVRCanvas VRPointCanvas { get { return vrPointCanvas; } }
        public Canvas VRIconCanvas { get { return vrIconCanvas; } }
        public MypageVRFocusPointor FocusPoint { get { return focusPoint; } }
        public UnityEngine.UI.Image BackIcon { get { return backIcon; } }
        public UnityEngine.UI.Image ChangeIcon { get { return changeIcon; } }
        /// <summary>
        /// Empty override: clearing this manager releases none of the references above.
        /// </summary>
        protected override void OnClear()
        {
            
        }
    }    
}
