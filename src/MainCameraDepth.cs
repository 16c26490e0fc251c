/*
 * Adds a camera that copies a parent camera and renders before it into a supplied texture with a
 * replacement shader. It exposes that texture globally as _MainDepth. Initialize must be called
 * before Start.
 */
using UnityEngine;

public class MainCameraDepth : MonoBehaviour
{
    private RenderTexture _depthTexture;
    private Shader _depthShader;
    private Camera _parentCamera;

    private Camera _camera;

    private void Start()
    {
        _camera = gameObject.AddComponent<Camera>();
        _camera.CopyFrom(_parentCamera);
        // A lower depth renders earlier, so _MainDepth is filled before the parent camera draws.
        _camera.depth = _parentCamera.depth - 2f;
        _camera.targetTexture = _depthTexture;
        _camera.clearFlags = CameraClearFlags.Depth;
        _camera.SetReplacementShader(_depthShader, "RenderType");
        Shader.SetGlobalTexture("_MainDepth", _depthTexture);
    }

    public void Initialize(Camera parentCamera, RenderTexture depth, Shader depthShader)
    {
        _parentCamera = parentCamera;
        _depthTexture = depth;
        _depthShader = depthShader;
    }
}
