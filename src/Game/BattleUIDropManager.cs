/*
 * Spawns a drop box for a battle character and runs a timed sequence: a light effect at the
 * dropper, then the box drop, then for ordinary droppers a hide and destroy. Each drop gets its
 * own BattleUIDrop component, listed in _dropModelList while in progress, and its completion
 * callback is stored in _pendingCompletes so CleanupImmediate can end every drop at once.
 * Visibility set here is passed on to current and new boxes, and the light is skipped while
 * hidden. Big bosses get a random offset and a larger scale for light and box, and their boxes are
 * left in place after the sequence.
 */
namespace Game
{
    using TalsaRa;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using InvokeExtension = TalsaRa.InvokeExtension;

    public class BattleUIDropManager : MonoBehaviourExtend
    {
        /// <summary>
        /// Drops in progress; PlayAny is true while any remain.
        /// </summary>
        private readonly List<BattleUIDrop> _dropModelList = new List<BattleUIDrop>();
        private readonly Dictionary<BattleUIDrop, Action> _pendingCompletes = new Dictionary<BattleUIDrop, Action>();
        /// <summary>
        /// Largest distance from a big boss's bounds center at which its box may land.
        /// </summary>
        private const float DROP_RANGE = 3.5f;
        private const float BOX_SCALE = 1.5f;
        private bool _isVisible = true;

        public bool PlayAny
        {
            get
            {
                return (this._dropModelList.Count > 0);
            }
        }

        public void CleanupImmediate()
        {
            // Both collections are copied and cleared before any callback runs, so callbacks that
            // start new drops or touch these collections do not disturb this loop.
            List<BattleUIDrop> models = new List<BattleUIDrop>(this._dropModelList);
            Dictionary<BattleUIDrop, Action> completes = new Dictionary<BattleUIDrop, Action>(this._pendingCompletes);
            this._dropModelList.Clear();
            this._pendingCompletes.Clear();
            foreach (BattleUIDrop model in models)
            {
                model.DestroySelf();
                Action onComplete;
                if (completes.TryGetValue(model, out onComplete))
                {
                    InvokeExtension.InvocationHelper.InvokeSafe(onComplete);
                }
            }
        }

        public void SetVisibility(bool isVisible)
        {
            this._isVisible = isVisible;
            this._dropModelList.ForEach(model => model.SetVisibility(isVisible));
        }

        public void DropModel(string dropAssetName, BattleCharacterInfo dropperInfo, Action onComplete, float additionalDilay = 0f)
        {
            if (string.IsNullOrEmpty(dropAssetName))
            {
                return;
            }
            // Resolved once here; the delayed steps check it for null in case the model is gone by
            // then.
            CharacterModelController dropper = MonoBehaviourExtendSingleton<BattleCharacterModelManager>.Instance.GetModel(dropperInfo);
            // Each drop has its own component, so several drops can be in progress at once.
            BattleUIDrop boxController = base.AddComponent<BattleUIDrop>();
            boxController.SetVisibility(this._isVisible);
            this._dropModelList.Add(boxController);
            this._pendingCompletes[boxController] = onComplete;
            Vector3 bossDropPosition = Vector3.zero;
            if (dropperInfo.isBigBoss)
            {
                // The range is 0 to 3.5 and is scaled by a point in the unit circle; for example,
                // center (4, 2, 6), range 2 and point (0.5, -0.5) give (5, 0, 5).
                float range = UnityEngine.Random.Range(0f, DROP_RANGE);
                Vector2 circlePoint = UnityEngine.Random.insideUnitCircle;
                Vector3 center = dropper.GetCurrentBounds().center;
                bossDropPosition = new Vector3(center.x + (circlePoint.x * range), 0f, center.z + (circlePoint.y * range));
            }
            // The light effect is prepared now, before the delayed play below uses it.
            string effectAssetBundleName = BattleUtility.GetEffectAssetBundleName(DalnomexResourceDefine.Effect.Battle.DROP_LIGHT);
            MonoBehaviourExtendSingleton<CachingAssetBundleEffector>.Instance.PrepareByEffectDefineId(effectAssetBundleName, DalnomexResourceDefine.Effect.Battle.DROP_LIGHT, null);
            // Both delays are tied to boxController; the light is scheduled at 1.6666666 seconds
            // and the drop at 1.7, both shifted by additionalDilay, so the light comes just before
            // the box.
            DelayCaller.DelayCall(boxController, 1.6666666f + additionalDilay, delegate {
                // While hidden, the light is skipped but the box still drops.
                if (!this._isVisible)
                {
                    return;
                }
                if (dropper != null)
                {
                    MonoBehaviourExtendSingleton<CachingAssetBundleEffector>.Instance.PlayEffectByEffectDefineId(effectAssetBundleName, DalnomexResourceDefine.Effect.Battle.DROP_LIGHT, dropper.transform, delegate (CachingEffect effect) {
                        if (dropperInfo.isBigBoss)
                        {
                            // Local position is scaled before the boss offset is added, so the
                            // offset itself is not scaled.
                            effect.transform.localScale *= BOX_SCALE;
                            effect.transform.localPosition *= BOX_SCALE;
                            effect.transform.localPosition += bossDropPosition;
                        }
                    });
                }
            });
            DelayCaller.DelayCall(boxController, 1.7f + additionalDilay, delegate {
                // If this manager or the dropper is gone, the drop ends here and onComplete still
                // runs.
                if ((this == null) || (dropper == null))
                {
                    this._dropModelList.Remove(boxController);
                    boxController.DestroySelf();
                    InvokeExtension.InvocationHelper.InvokeSafe(onComplete);
                }
                else
                {
                    boxController.Drop(dropAssetName, dropper, delegate (GameObject box) {
                        if (((this == null) || (box == null)) || (dropper == null))
                        {
                            this._dropModelList.Remove(boxController);
                            boxController.DestroySelf();
                            InvokeExtension.InvocationHelper.InvokeSafe(onComplete);
                        }
                        else
                        {
                            boxController.PropertyAlpha = 1f;
                            boxController.SetVisibility(this._isVisible);
                            boxController.transform.position = dropper.transform.position;
                            boxController.transform.rotation = dropper.transform.rotation;
                            if (dropperInfo.isBigBoss)
                            {
                                // The box was parented to the dropper in CreateBox, so the boss
                                // offset is applied in the dropper's local space.
                                box.transform.localScale *= BOX_SCALE;
                                box.transform.localPosition += bossDropPosition;
                            }
                            if (!dropperInfo.isBigBoss)
                            {
                                // Ordinary boxes stay for 2 seconds, fade through PlayHide, and
                                // are destroyed before onComplete runs.
                                DelayCaller.DelayCall(boxController, 2f, delegate {
                                    boxController.PlayHide(delegate {
                                        this._dropModelList.Remove(boxController);
                                        boxController.DestroySelf();
                                        InvokeExtension.InvocationHelper.InvokeSafe(onComplete);
                                    });
                                });
                            }
                            else
                            {
                                // Boss boxes stay in place; they leave the list and complete at
                                // once, so CleanupImmediate no longer reaches them.
                                this._dropModelList.Remove(boxController);
                                InvokeExtension.InvocationHelper.InvokeSafe(onComplete);
                            }
                        }
                    });
                }
            });
        }
    }
}
