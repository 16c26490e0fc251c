using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// The main camera's post effects. The camera draws into the target texture set by
/// GameCameraController; the MainCameraPostEffectParamBase effects on the camera are run in their
/// order through one command buffer, which is built again when an effect is added, removed or
/// marked dirty, or the textures change.
/// </summary>
[RequireComponent(typeof(Camera))]
public class MainCameraPostEffect : MonoBehaviour
{
	//** ポストエフェクトを使うか */
	public bool usePostEffect = true;
	//** 色調補正を使うか */
	public bool useCollect = true;
	//** 疑似被写界深度のぼかし量(0で無効) */
	public float fakeDof = 0f;

	private RenderTexture _targetTexture;
	private RenderTexture _subTargetTexture;
	private CommandBuffer _commandBuffer;
	private readonly List<MainCameraPostEffectParamBase> _effects = new List<MainCameraPostEffectParamBase>();
	private bool _isDirty = true;
	private bool _builtWithPostEffect;

	private Camera _camera;

	private Camera targetCamera
	{
		get { return _camera ?? (_camera = GetComponent<Camera>()); }
	}

	public void SetRenderTexture(RenderTexture targetTexture, RenderTexture subTargetTexture)
	{
		_targetTexture = targetTexture;
		_subTargetTexture = subTargetTexture;
		targetCamera.targetTexture = targetTexture;
		_isDirty = true;
	}

	private void LateUpdate()
	{
		var effects = new List<MainCameraPostEffectParamBase>(GetComponents<MainCameraPostEffectParamBase>());
		effects.Sort();

		bool isDirty = _isDirty || effects.Count != _effects.Count || usePostEffect != _builtWithPostEffect;
		for (int i = 0; i < effects.Count; i++)
		{
			// ResetDirty is called on every effect so each change is consumed.
			isDirty |= effects[i].ResetDirty() || (i < _effects.Count && _effects[i] != effects[i]);
		}
		_effects.Clear();
		_effects.AddRange(effects);
		if (isDirty)
		{
			BuildCommandBuffer();
			_isDirty = false;
		}
	}

	private void BuildCommandBuffer()
	{
		if (_commandBuffer == null)
		{
			_commandBuffer = new CommandBuffer();
			_commandBuffer.name = "MainCameraPostEffect";
			targetCamera.AddCommandBuffer(CameraEvent.BeforeImageEffects, _commandBuffer);
		}
		_commandBuffer.Clear();
		_builtWithPostEffect = usePostEffect;
		if (!usePostEffect || _targetTexture == null)
		{
			return;
		}
		var target = new RenderTargetIdentifier(_targetTexture);
		var subTarget = new RenderTargetIdentifier(_subTargetTexture);
		foreach (var effect in _effects)
		{
			effect.InitializeRenderTexture(target, _targetTexture, subTarget);
			effect.OnUpdateCommand(_commandBuffer);
		}
	}

	private void OnDestroy()
	{
		if (_commandBuffer != null)
		{
			targetCamera.RemoveCommandBuffer(CameraEvent.BeforeImageEffects, _commandBuffer);
			_commandBuffer.Release();
			_commandBuffer = null;
		}
	}
}
