/*
 * Drives the main camera from an Animator on this object. Clips play through an
 * AnimatorAnimationClipPlayer component, which is added the first time it is needed. While a clip
 * plays, each LateUpdate copies this transform's local pose to GameCameraController, and the local
 * scale's z value serves as the FOV. The FOV and the rotation can be blended toward a custom FOV
 * and a look-at point by their weights. Stopping a clip disables the Animator and can also reset
 * the camera.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class MainCameraAnimationController : MonoBehaviour
{
    public RuntimeAnimatorController runtimeController;
    private Animator _animator;
    private AnimatorOverrideController _controller;
    private AnimatorAnimationClipPlayer _clipPlayer;

    private readonly int _FOCUS_HASH = Animator.StringToHash("CharacterFocus");

    /// <summary>
    /// Used as the Quaternion.Lerp factor: 0 keeps the animated rotation and 1 looks straight at
    /// _lookAtPosition.
    /// </summary>
    private float _lookAtWeight;
    private Vector3 _lookAtPosition;

    /// <summary>
    /// Used as the Mathf.Lerp factor, which clamps it to the range 0 to 1.
    /// </summary>
    private float _customFovWeight;
    private float _customFov;

    /// <summary>
    /// Any member that reads this property adds the player component on first access.
    /// </summary>
    private AnimatorAnimationClipPlayer clipPlayer
    {
        get
        {
            if(_clipPlayer == null)
            {
                _clipPlayer = gameObject.AddComponent<AnimatorAnimationClipPlayer>();
            }
            return _clipPlayer;
        }
    }

    public float lookAtWeight
    {
        get { return _lookAtWeight; }
        set { _lookAtWeight = value; }
    }

    public Vector3 lookAtPosition
    {
        get { return _lookAtPosition; }
        set { _lookAtPosition = value; }
    }

    public float customFovWeight
    {
        get { return _customFovWeight; }
        set { _customFovWeight = value; }
    }

    public float customFov
    {
        get { return _customFov; }
        set { _customFov = value; }
    }


    private void Awake()
    {
        _animator = GetComponent<Animator>();
        // The Animator runs an override controller wrapping runtimeController, and Rebind
        // reinitialises its bindings for the new controller.
        _controller = new AnimatorOverrideController() { runtimeAnimatorController = runtimeController };
        _animator.runtimeAnimatorController = _controller;
        _animator.Rebind();
    }

    private void LateUpdate()
    {
        if (clipPlayer.IsPlay())
        {
            Vector3 baseScale = transform.localScale;
            // For example, a scale z of 60, a custom FOV of 30 and a weight of 0.5 give 45.
            float f = Mathf.Lerp(baseScale.z, _customFov, _customFovWeight);
            // A result of 5 or less, such as when the scale z and the custom FOV are both 0,
            // leaves the FOV unchanged.
            if (f > 5f)
            {
                GameCameraController.Instance.SetFOV(f);
            }
            GameCameraController.Instance.cameraLocalPosition = transform.localPosition;
            // The world rotation toward the target is multiplied by the inverse of the
            // controller's baseRotation, so it is expressed relative to that base.
            Quaternion lookAt = Quaternion.LookRotation((_lookAtPosition - transform.position).normalized) * 
                Quaternion.Inverse(GameCameraController.Instance.baseRotation);
            // The animated local rotation is turned 180 degrees about Y before it is blended
            // toward the look-at rotation.
            GameCameraController.Instance.cameraLocalRotation = 
                Quaternion.Lerp(transform.localRotation * Quaternion.Euler(new Vector3(0,180f,0)), lookAt, _lookAtWeight);
        }
    }

    public void PlayBasicAnimation(MainCameraAnimationType type)
    {
        // Only CHARACTER_FOCUS fires a trigger; any other value does nothing.
        switch (type)
        {
            case MainCameraAnimationType.CHARACTER_FOCUS:
                _animator.SetTrigger(_FOCUS_HASH);
                break;
        }
    }

    /// <summary>動作をプレイ</summary>
    public void PlayAnimationClip(AnimationClip clip, float transitionDuration)
    {
        // The Animator is re-enabled here because StopAnimationClip disables it.
        _animator.enabled = true;
        this.clipPlayer.CrossFade(clip, transitionDuration);
    }

    /// <summary>動作時間をシークする</summary>
    public void SeekAnimationClip(float time)
    {
        this.clipPlayer.Seek(time);
    }

    /// <summary>動作をポーズする</summary>
    public void PauseAnimationClip()
    {
        this.clipPlayer.Pause();
    }

    /// <summary>動作をポーズから復帰する</summary>
    public void ResumeAnimationClip()
    {
        this.clipPlayer.Resume();
    }

    /// <summary>動作を停止する</summary>
    public void StopAnimationClip(bool resetCamera)
    {
        this.clipPlayer.Stop();
        _animator.enabled = false;
        if (resetCamera)
        {
            GameCameraController.Instance.ResetFOV();
            GameCameraController.Instance.cameraLocalPosition = Vector3.zero;
            GameCameraController.Instance.cameraLocalRotation = Quaternion.identity;
        }
    }

    public void ResetClips()
    {
        if(clipPlayer != null)
        {
            clipPlayer.ResetClips();
        }
    }
}
