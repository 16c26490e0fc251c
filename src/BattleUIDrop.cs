/*
 * Loads a drop-box model by asset name, instantiates it, and keeps one MaterialPropertyBlock per
 * renderer, so colour and alpha change without editing the shared materials. CreateBox caches by
 * name: asking for the same name again returns the existing object, and a different name discards
 * the old model first. Drop builds on CreateBox and plays the "Drop" animator state. PlayHide
 * fades alpha out. A stored visibility flag is reapplied to every model that gets created later.
 */
using System;
using System.Collections.Generic;
using TalsaRa;
using TalsaRa.InvokeExtension;
using DG.Tweening;
using DG.Tweening.Core;
using Game;
using UnityEngine;

public class BattleUIDrop : MonoBehaviourExtend
{
    AssetLoader _loader;
    GameObject _dropObject;
    Renderer[] _renderers;

    /// <summary>
    /// Holds one entry per renderer of the current model and is rebuilt on each successful load.
    /// The PropertyColor and PropertyAlpha setters do nothing while it is null.
    /// </summary>
    List<RendererAndPropertyBlock> _propertyBlockList;

    // Material.SetColorとMaterial.colorがUnity上で重いため代用
    class RendererAndPropertyBlock
    {
        Renderer _renderer;
        MaterialPropertyBlock _propertyBlock;

        Color _color = Color.white;

        /// <summary>
        /// A null renderer leaves both fields null, and UpdatePropertyBlock then does nothing for
        /// this entry.
        /// </summary>
        public RendererAndPropertyBlock(Renderer renderer)
        {
            if (renderer == null)
            {
                return;
            }

            _renderer      = renderer;
            _propertyBlock = new MaterialPropertyBlock();
            // The block starts from the renderer's current block, so other per-renderer properties
            // are kept when the colour is written.
            _renderer.GetPropertyBlock(_propertyBlock);
        }

        public void SetAlpha(float alpha)
        {
            // Only the alpha channel changes. For example, SetColor(red) followed by SetAlpha(0.5)
            // gives (1,0,0,0.5).
            _color.a = alpha;
            UpdatePropertyBlock();
        }

        public void SetColor(Color color)
        {
            _color = color;
            UpdatePropertyBlock();
        }

        public void UpdatePropertyBlock()
        {
            if (_renderer != null)
            {
                _propertyBlock.SetColor(PropertyId.COLOR, _color);
                _renderer.SetPropertyBlock(_propertyBlock);
            }
        }
    }

    MaterialPropertyBlock _colorPropertyBlock;
    public      Color     PropertyColor
    {
        set
        {
            if (_propertyBlockList != null)
            {
                for (var i = 0; i < _propertyBlockList.Count; i++)
                {
                    _propertyBlockList[i].SetColor(value);
                }
            }
        }
    }

    public float PropertyAlpha
    {
        set
        {
            if (_propertyBlockList != null)
            {
                for (var i = 0; i < _propertyBlockList.Count; i++)
                {
                    _propertyBlockList[i].SetAlpha(value);
                }
            }
        }
    }

    /// <summary>完了アニメーション名</summary>
    static public readonly string DROP_ANIMATION = "Drop";

    /// <summary>
    /// -1 marks the hash as not yet computed. It is static, so the first Awake of any instance
    /// computes it once for all instances.
    /// </summary>
    static int _DROP_ANIMATION_HASH = -1;

    string _lastCreatedBoxName = string.Empty;

    bool _visibility = true;

    void Awake()
    {
        if (_DROP_ANIMATION_HASH == -1)
        {
            _DROP_ANIMATION_HASH = Animator.StringToHash(DROP_ANIMATION);
        }
    }


    public void SetVisibility(bool isVisible)
    {
        // The flag is stored even when no model exists yet, so CreateBox can apply it when the
        // renderers appear.
        _visibility = isVisible;

        if (_renderers == null)
        {
            return;
        }

        for (var i = 0; i < _renderers.Length; i++)
        {
            _renderers[i].enabled = isVisible;
        }
    }

    public void CreateBox(
        string         boxAssetName,
        Component      parent,
        Action<GameObject> onComplete = null)
    {
        // このタイミングでも破壊済みかどうかチェックを行う
        if (this == null)
        {
            // A destroyed component compares equal to null. In that case the caller still gets a
            // null result rather than no callback at all.
            InvokeExtension.InvocationHelper.InvokeSafe(onComplete, default(GameObject));
            return;
        }

        if (string.IsNullOrEmpty(boxAssetName))
        {
            // An empty name removes any current model and reports null.
            Cleanup();
            InvokeExtension.InvocationHelper.InvokeSafe(onComplete, default(GameObject));
            return;
        }

        if (_lastCreatedBoxName == boxAssetName)
        {
            // The same name as last time reuses the existing object without loading again.
            InvokeExtension.InvocationHelper.InvokeSafe(onComplete, _dropObject);
            return;
        }

        // The previous model and loader are released before a different asset is loaded.
        Cleanup();

        // Each load adds a fresh AssetLoader component, which Cleanup destroys later.
        _loader = this.AddComponent<AssetLoader>();
        _loader.LoadMainAsset<GameObject>(boxAssetName, ((isSuccess, asset) =>
        {
            if (!isSuccess)
            {
                Cleanup();
                InvokeExtension.InvocationHelper.InvokeSafe(onComplete, default(GameObject));
                return;
            }
            // The name is recorded only on success, so a failed name is loaded again on the next
            // request.
            _lastCreatedBoxName = boxAssetName;

            _dropObject = Instantiate(asset);
            // Passing true includes renderers on inactive children, so visibility and colour reach
            // the whole model.
            _renderers  = _dropObject.GetComponentsInChildren<Renderer>(true);

            _propertyBlockList = new List<RendererAndPropertyBlock>(_renderers.Length);
            foreach (Renderer r in _renderers)
            {
                _propertyBlockList.Add(new RendererAndPropertyBlock(r));
            }
            
            SetVisibility(_visibility);   // 生成時、可視判定をする

            Utility.ReplaceMaterialShader(_dropObject);

            if (parent != null)
            {
                // Passing false keeps the model's local position, rotation and scale relative to
                // the new parent.
                _dropObject.transform.SetParent(parent.transform, false);
            }

            InvokeExtension.InvocationHelper.InvokeSafe(onComplete, _dropObject);
        })); 
    }

    public void Drop(
        string         boxType,
        Component      parent,
        Action<GameObject> onComplete = null)
    {
        CreateBox(boxType, parent, ((box) =>
        {
            // A failed or empty load is passed straight through, and no animation is played.
            if (box == null)
            {
                InvokeExtension.InvocationHelper.InvokeSafe(onComplete, box);
                return;
            }

            Animator animator = box.GetComponent<Animator>();
            if (animator != null)
            {
                // The box plays its Drop state from the start if it has an Animator. The callback
                // runs either way.
                animator.Play(_DROP_ANIMATION_HASH);
            }

            InvokeExtension.InvocationHelper.InvokeSafe(onComplete, box);
        }));
    }

    public void Cleanup()
    {
        // Resetting the name makes the next CreateBox load again, even for the same asset.
        _lastCreatedBoxName = string.Empty;
        _renderers          = null;

        if (_dropObject != null)
        {
            DestroyAndReleaseReference(ref _dropObject);
        }

        if (_loader != null)
        {
            DestroyAndReleaseReference(ref _loader);
        }
    }

    public void PlayHide(Action onComplete)
    {
        // 未再生のアニメーションを破棄
        this.DOKill(true);
        // The getter always returns 1, so the fade runs from 1 to 0 over 0.4 s whatever the
        // current alpha is. SetTarget(this) lets the DOKill call above cancel an earlier fade.
        DOGetter<float> getter = () => 1.0f;
        var             tween  = DOTween.To(getter, alpha => PropertyAlpha = alpha, 0, 0.4f)
                                        .SetTarget(this);
        tween.OnComplete(
            () =>
            {
                // The target is detached before the callback runs, so a DOKill started from inside
                // onComplete does not reach this finished tween.
                tween.SetTarget(null);
                onComplete.InvokeSafe();
            });
    }

    public void DestroySelf()
    {
        Cleanup();

        if (this != null)
        {
            // Destroy(this) removes only this component. The GameObject it sits on stays.
            Destroy(this);
        }
    }

    void OnDestroy()
    {
        // Sending OnDestroy through DestroySelf releases the model and loader however the
        // component gets removed.
        DestroySelf();
    }
}
