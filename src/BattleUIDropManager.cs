/*
 * Manages drop boxes in battle. Each drop adds its own BattleUIDrop component to this GameObject
 * and is tracked in a list, and PlayAny is true while any are tracked. DropModel runs a timed
 * chain. At 100/60 s a light effect plays at the dropper. At 1.7 s the box is loaded and dropped.
 * Two seconds after that it fades out and is removed. Every path that ends a started drop removes
 * it from the list, destroys it, and calls onComplete.
 */
using System;
using System.Collections.Generic;
using TalsaRa;
using TalsaRa.InvokeExtension;
using Game;
using UnityEngine;

public class BattleUIDropManager : MonoBehaviourExtend
{
    readonly List<BattleUIDrop> _dropModelList = new List<BattleUIDrop>();
    public   bool               PlayAny        { get { return _dropModelList.Count > 0; } }

    /// 描画判定
    bool _isVisible = true;


    public void CleanupImmediate()
    {
        // Destroys every tracked drop without calling their onComplete callbacks.
        _dropModelList.ForEach(model => { model.DestroySelf(); });
        _dropModelList.Clear();
    }

    public void SetVisibility(bool isVisible)
    {
        _isVisible = isVisible;

        _dropModelList.ForEach(model =>
        {
            model.SetVisibility(isVisible);
        });
    }

    /// <summary> ドロップモデルの表示 </summary>
    public void DropModel( 
        string dropAssetName, 
        MonoBehaviour dropper,
        Action onComplete )
    {
        if( string.IsNullOrEmpty( dropAssetName ) )
        {
            // An empty name returns without creating anything and without calling onComplete.
            return;
        }

        var boxController = this.AddComponent<BattleUIDrop>();

        //Activeの有無に関わらずVisibility設定をしておきたい（表示可の場合のみここで変更される）
        boxController.SetVisibility(_isVisible);
        _dropModelList.Add( boxController );
          
        string assetBundleName = BattleUtility.GetEffectAssetBundleName(DalnomexResourceDefine.Effect.Battle.DROP_LIGHT);
        // The effect is prepared now so it is ready when the delayed play below fires.
        MonoBehaviourExtendSingleton<CachingAssetBundleEffector>.Instance.PrepareByEffectDefineId(assetBundleName, DalnomexResourceDefine.Effect.Battle.DROP_LIGHT);

        // バトル側から呼び出されるので、遅延したinstantiateコールバックを使用しない（見た目には表示されない程度のディレイ）
        DelayCaller.DelayCall( boxController, 100f / 60f, (() =>
        {
            // While hidden, the light effect is skipped, but the box timeline still goes ahead.
            if (!_isVisible)
            {
                return;
            }

            if (dropper != null)
            {
                MonoBehaviourExtendSingleton<CachingAssetBundleEffector>.Instance.PlayEffectByEffectDefineId(assetBundleName, DalnomexResourceDefine.Effect.Battle.DROP_LIGHT, dropper.transform);
            }
        }) );

        // bundleアセットの遅延があるため、宝箱をDrop中の間にロードできる程度の間が必要
        DelayCaller.DelayCall( boxController, 1.7f, (() =>
        {
            // 戦闘中断時のチェック
            if (this == null || dropper == null)
            {
                // If the manager or the dropper was destroyed during the delay, the drop is
                // abandoned. onComplete still fires, so callers are not left waiting.
                _dropModelList.Remove(boxController);
                boxController.DestroySelf();
                InvokeExtension.InvocationHelper.InvokeSafe(onComplete);
                return;
            }

            boxController.Drop( dropAssetName, dropper, ((box) =>
            {
                // 戦闘中断時のチェック
                if (this == null || box == null || dropper == null)
                {
                    _dropModelList.Remove(boxController);
                    boxController.DestroySelf();
                    InvokeExtension.InvocationHelper.InvokeSafe(onComplete);
                    return;
                }
                
                // Alpha is reset to 1 because the same drop later fades to 0 in PlayHide.
                boxController.PropertyAlpha = 1.0f;
                boxController.SetVisibility(_isVisible);

                // boxController is a component on this manager's GameObject, so these lines move
                // the manager's own transform to the dropper's pose.
                boxController.transform.position = dropper.transform.position;
                boxController.transform.rotation = dropper.transform.rotation;

                // Dropアニメーション後2秒開けてから
                DelayCaller.DelayCall( boxController, 2f, (( ) =>
                {
                    // The fade takes 0.4 s. In total, completion comes about 1.7 s plus load time
                    // plus 2 s plus 0.4 s after the call.
                    boxController.PlayHide(() =>
                    {
                        _dropModelList.Remove( boxController );
                        boxController.DestroySelf();
                        InvokeExtension.InvocationHelper.InvokeSafe(onComplete);
                    });
                }) );
            }) );
        }) );
    }
}
