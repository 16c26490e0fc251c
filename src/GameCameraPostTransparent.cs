/*
 * Builds a command buffer that copies the currently active render target into a half-resolution
 * temporary texture, publishes it as the global shader texture _PostTransparentTexture, and then
 * releases it. The buffer is rebuilt in LateUpdate whenever the registered renderer set changes or
 * any watched camera is switched on or off. A rebuild waits until GameCameraController can supply
 * a target texture, and it is retried each frame until one is found.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class GameCameraPostTransparent : MonoBehaviour
{
    /// <summary>
    /// Cameras whose enabled state is watched; each index matches the same index in _cameraEnables.
    /// </summary>
    [SerializeField] private Camera[] _cameras;
    /// <summary>
    /// Last enabled state seen for each camera, which LateUpdate compares against the live value to
    /// detect toggles.
    /// </summary>
    private bool[] _cameraEnables;
    private CommandBuffer _command;
    private int _tempID;
    private int _postTransparentID;
    private RenderTexture _targetTexture;
    private HashSet<Renderer> _renderers;
    /// <summary>
    /// Stays true until UpdateCommand runs with a target texture available.
    /// </summary>
    private bool _isDirty;

    private void Awake()
    {
        _command = new CommandBuffer();
        _command.name = "PostTransparent";
        _tempID = Shader.PropertyToID("_PostTransparentTemp");
        _postTransparentID = Shader.PropertyToID("_PostTransparentTexture");
        _renderers = new HashSet<Renderer>();
        _cameraEnables = new bool[_cameras.Length];
        for (int i = 0; i < _cameras.Length; i++)
        {
            UpdateCameraCommand(i);
        }
        // Makes the first LateUpdate build the command.
        _isDirty = true;
    }

    private void OnDestroy()
    {
        if(_command != null)
        {
            _command.Release();
        }
    }

    public void RegisterRenderer(Renderer r)
    {
        _renderers.Add(r);
        _isDirty = true;
    }

    public void UnRegisterRenderer(Renderer r)
    {
        _renderers.Remove(r);
        _isDirty = true;
    }

    private void LateUpdate()
    {
        for (int i = 0; i < _cameras.Length; i++)
        {
            // One mismatch is enough to force a rebuild, so the scan stops there.
            if(_cameraEnables[i] != _cameras[i].enabled)
            {
                _isDirty = true;
                break;
            }
        }
        if (_isDirty)
        {
            UpdateCommand();
            // If no target texture was found, UpdateCommand returned early, so the flag stays set
            // and the rebuild is retried next frame.
            _isDirty = _targetTexture == null;
        }
    }

    private void UpdateCameraCommand(int index)
    {
        _cameraEnables[index] = _cameras[index].enabled;
    }

    private void UpdateCommand()
    {
        if (_command != null)
        {
            // The texture is cached once it is found, and it is only requested while none is held
            // and the controller exists.
            if(_targetTexture == null && GameCameraController.HasInstance)
            {
                _targetTexture = GameCameraController.Instance.GetTargetTexture();
            }
            if(_targetTexture == null)
            {
                return;
            }
            for (int i = 0; i < _cameras.Length; i++)
            {
                // Storing the new state stops LateUpdate from seeing the same change again.
                if (_cameraEnables[i] != _cameras[i].enabled)
                {
                    UpdateCameraCommand(i);
                }
            }
            // Clearing first keeps a rebuild from appending a second copy of the commands.
            _command.Clear();
            // Shifting right by one halves each size, rounding down: 1920x1080 gives 960x540, and
            // a height of 1081 gives 540.
            _command.GetTemporaryRT(_tempID, _targetTexture.width >> 1, _targetTexture.height >> 1);
            _command.Blit(BuiltinRenderTextureType.CurrentActive, _tempID);
            _command.SetGlobalTexture(_postTransparentID, _tempID);

            // Destroyed renderers compare equal to null in Unity, so this records that at least
            // one needs removing.
            bool flag = false;
            foreach (Renderer r in _renderers)
            {
                if(r == null)
                {
                    flag = true;
                    continue;
                }
                Material[] materials = r.sharedMaterials;
                for (int j = 0; j < materials.Length; j++)
                {
                }
            }

            _command.ReleaseTemporaryRT(_tempID);

            if (flag)
            {
                // Removal waits until after the foreach because changing a HashSet while
                // enumerating it throws.
                _renderers.RemoveWhere(r => r == null);
            }
        }
    }
}
