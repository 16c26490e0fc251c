/*
 * Loads a box model by asset name, instantiates it, optionally parents it, and plays its drop
 * animation, with color, alpha and visibility controls that act on the renderers found in the
 * instance. CreateBox reuses the instance when asked for the same name again, and otherwise tears
 * the old one down through Cleanup before loading. A MaterialPropertyBlock for each renderer lets
 * color and alpha change without editing the materials, and PlayHide tweens alpha from 1 to 0. The
 * stored visibility flag is reapplied when a new instance appears, so SetVisibility can be called
 * before loading finishes.
 */
namespace Game
{
    using TalsaRa;
    using DG.Tweening;
    using DG.Tweening.Core;
    using DG.Tweening.Plugins.Options;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using InvokeExtension = TalsaRa.InvokeExtension;

    public class BattleUIDrop : MonoBehaviourExtend
    {
        private AssetLoader _loader;
        private GameObject _dropObject;
        /// <summary>
        /// Null until a box is instantiated; SetVisibility only records the flag until then.
        /// </summary>
        private Renderer[] _renderers;
        /// <summary>
        /// Name of the box in _dropObject; empty means none, so an empty-name request never matches
        /// it.
        /// </summary>
        private string _lastCreatedBoxName = string.Empty;
        private List<RendererAndPropertyBlock> _propertyBlockList;
        private MaterialPropertyBlock _colorPropertyBlock;
        private bool _visibility = true;
        public static readonly string DROP_ANIMATION = "Drop";
        /// <summary>
        /// Shared by all instances; -1 means the hash is not computed yet, and the first Awake
        /// fills it in.
        /// </summary>
        private static int _DROP_ANIMATION_HASH = -1;

        private void Awake()
        {
            if (_DROP_ANIMATION_HASH == -1)
            {
                _DROP_ANIMATION_HASH = Animator.StringToHash(DROP_ANIMATION);
            }
        }

        /// <summary>
        /// Setting a color replaces the stored alpha too, since the whole color is overwritten;
        /// PropertyAlpha afterwards changes only alpha. Before a box loads, the list is null and
        /// the value is ignored.
        /// </summary>
        public Color PropertyColor
        {
            set
            {
                if (this._propertyBlockList != null)
                {
                    for (int i = 0; i < this._propertyBlockList.Count; i++)
                    {
                        this._propertyBlockList[i].SetColor(value);
                    }
                }
            }
        }

        public float PropertyAlpha
        {
            set
            {
                if (this._propertyBlockList != null)
                {
                    for (int i = 0; i < this._propertyBlockList.Count; i++)
                    {
                        this._propertyBlockList[i].SetAlpha(value);
                    }
                }
            }
        }

        public void SetVisibility(bool isVisible)
        {
            this._visibility = isVisible;
            if (this._renderers == null)
            {
                return;
            }
            for (int i = 0; i < this._renderers.Length; i++)
            {
                this._renderers[i].enabled = isVisible;
            }
        }

        /// <summary>
        /// onComplete receives the box, or null for an empty name or a failed load; for a repeated
        /// name it is called at once with the existing box.
        /// </summary>
        public void CreateBox(string boxAssetName, Component parent, Action<GameObject> onComplete = null)
        {
            if (this == null)
            {
                InvokeExtension.InvocationHelper.InvokeSafe<GameObject>(onComplete, null);
            }
            if (string.IsNullOrEmpty(boxAssetName))
            {
                // An empty name clears any current box.
                this.Cleanup();
                InvokeExtension.InvocationHelper.InvokeSafe<GameObject>(onComplete, null);
            }
            else if (this._lastCreatedBoxName == boxAssetName)
            {
                InvokeExtension.InvocationHelper.InvokeSafe<GameObject>(onComplete, this._dropObject);
            }
            else
            {
                // The old loader and box are destroyed before the new load starts, so the callback
                // never has a previous box to replace.
                this.Cleanup();
                this._loader = base.AddComponent<AssetLoader>();
                this._loader.LoadMainAsset<GameObject>(boxAssetName, delegate (bool isSuccess, GameObject asset) {
                    if (!isSuccess)
                    {
                        this.Cleanup();
                        InvokeExtension.InvocationHelper.InvokeSafe<GameObject>(onComplete, null);
                    }
                    else
                    {
                        // The name is recorded only after success, so a failed name is tried again
                        // on the next call.
                        this._lastCreatedBoxName = boxAssetName;
                        this._dropObject = UnityEngine.Object.Instantiate<GameObject>(asset);
                        // Passing true includes inactive children, so renderers that are hidden
                        // now still get property blocks and visibility.
                        this._renderers = this._dropObject.GetComponentsInChildren<Renderer>(true);
                        this._propertyBlockList = new List<RendererAndPropertyBlock>(this._renderers.Length);
                        Renderer[] rendererArray = this._renderers;
                        for (int i = 0; i < rendererArray.Length; i++)
                        {
                            this._propertyBlockList.Add(new RendererAndPropertyBlock(rendererArray[i]));
                        }
                        // Reapplies any visibility set while loading.
                        this.SetVisibility(this._visibility);
                        global::Utility.ReplaceMaterialShader(this._dropObject);
                        if (parent != null)
                        {
                            // Passing false keeps the box's local position, rotation and scale
                            // relative to the new parent.
                            this._dropObject.transform.SetParent(parent.transform, false);
                        }
                        InvokeExtension.InvocationHelper.InvokeSafe<GameObject>(onComplete, this._dropObject);
                    }
                });
            }
        }

        public void Drop(string boxType, Component parent, Action<GameObject> onComplete = null)
        {
            this.CreateBox(boxType, parent, box => {
                if (box != null)
                {
                    Animator component = box.GetComponent<Animator>();
                    if (component != null)
                    {
                        // A box without an Animator appears without the animation.
                        component.Play(_DROP_ANIMATION_HASH);
                    }
                }
                InvokeExtension.InvocationHelper.InvokeSafe<GameObject>(onComplete, box);
            });
        }

        public void Cleanup()
        {
            // Reset first, so a later CreateBox with the same name loads again.
            this._lastCreatedBoxName = string.Empty;
            this._renderers = null;
            if (this._dropObject != null)
            {
                DestroyAndReleaseReference<GameObject>(ref this._dropObject);
            }
            if (this._loader != null)
            {
                DestroyAndReleaseReference<AssetLoader>(ref this._loader);
            }
        }

        public void PlayHide(Action onComplete)
        {
            // DOKill(true) completes any earlier tween on this target first, running its
            // OnComplete, so two hides never overlap.
            this.DOKill(true);
            // The getter always returns 1, so the fade always starts from full alpha and lasts 0.4
            // seconds.
            TweenerCore<float, float, FloatOptions> tween = DOTween.To(() => 1f, alpha => this.PropertyAlpha = alpha, 0f, 0.4f).SetTarget(this);
            tween.OnComplete(delegate {
                // The target is cleared once the tween is done, so later DOKill calls on this
                // component no longer find it.
                tween.SetTarget(null);
                InvokeExtension.InvocationHelper.InvokeSafe(onComplete);
            });
        }

        public void DestroySelf()
        {
            this.Cleanup();
            if (this != null)
            {
                UnityEngine.Object.Destroy(this);
            }
        }

        private void OnDestroy()
        {
            this.DestroySelf();
        }

        /// <summary>
        /// Pairs a renderer with its own property block and the last color set, so alpha and color
        /// changes combine before they are pushed to the renderer.
        /// </summary>
        private class RendererAndPropertyBlock
        {
            private Renderer _renderer;
            private MaterialPropertyBlock _propertyBlock;
            /// <summary>
            /// Starts white, so on a fresh entry SetAlpha(0.5) gives (1, 1, 1, 0.5).
            /// </summary>
            private Color _color = Color.white;

            public RendererAndPropertyBlock(Renderer renderer)
            {
                if (renderer == null)
                {
                    return;
                }
                this._renderer = renderer;
                this._propertyBlock = new MaterialPropertyBlock();
                // Starts from the renderer's current block, so other properties in it are kept
                // when the color is written.
                this._renderer.GetPropertyBlock(this._propertyBlock);
            }

            public void SetAlpha(float alpha)
            {
                this._color.a = alpha;
                this.UpdatePropertyBlock();
            }

            public void SetColor(Color color)
            {
                this._color = color;
                this.UpdatePropertyBlock();
            }

            public void UpdatePropertyBlock()
            {
                // A null renderer in the constructor also leaves _propertyBlock null, so this
                // check guards both.
                if (this._renderer != null)
                {
                    this._propertyBlock.SetColor(PropertyId.COLOR, this._color);
                    this._renderer.SetPropertyBlock(this._propertyBlock);
                }
            }
        }
    }
}
