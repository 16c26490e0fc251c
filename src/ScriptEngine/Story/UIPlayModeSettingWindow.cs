/*
 * Shows two choices and waits for one: either button plays the Ok system sound, stores whether VR
 * was picked in IsVRMode and sets the flag that the WaitUntil from WaitForComplete polls; Close
 * clears that flag so the next wait blocks again.
 */
using UnityEngine;

namespace ScriptEngine.Story
{
    /// <summary>
    /// Asks whether to play in VR or with the gyro; complete once one is chosen.
    /// </summary>
    public class UIPlayModeSettingWindow : UIWindow<StoryEngine>
    {
        [SerializeField] UIButton _vrButton = null;
        [SerializeField] UIButton _gyroButton = null;
        bool _isComplete = false;

        public bool IsVRMode { get; private set; }

        void Awake()
        {
            _vrButton.AddListener(() => Select(true));
            _gyroButton.AddListener(() => Select(false));
        }

        void Select(bool isVRMode)
        {
            Engine.SystemSE.Play(SystemSEManager.Ok);
            IsVRMode = isVRMode;
            _isComplete = true;
        }

        public override void Close()
        {
            base.Close();
            _isComplete = false;
        }

        public override CustomYieldInstruction WaitForComplete()
        {
            // The flag is read each frame, so a choice made before this call completes the wait at
            // once; IsVRMode survives Close.
            return new WaitUntil(() => _isComplete);
        }
    }
}
