/*
 * Plays the draw or lose Spine animation as children of this object and keeps every instance in a
 * list. They can then be destroyed together, either on request or when this component is
 * destroyed. Each play method returns a yield instruction that waits for the animation's Complete
 * event, which also runs an optional callback.
 */
using TalsaRa.InvokeExtension;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
  public class BattleUIResultAnimation : MonoBehaviour
  {
    public static readonly string SPINE_PATH_DRAW = "Prefabs/Spine/ingame_draw";
    public static readonly string SPINE_PATH_LOSE = "Prefabs/Spine/ingame_lose";

    /// <summary>
    /// 破棄する対象となるアニメーション
    /// </summary>
    private readonly List<Component> _animationCompoentList = new List<Component>();

    private void Awake()
    {
    }

    private void OnDestroy()
    {
      DestroyAllAnimations();
    }

    /// <summary>
    /// 出ているアニメーションをすべて破棄する
    /// </summary>
    public void DestroyAllAnimations()
    {
      // Entries already destroyed by Unity read as null and are skipped; the list is cleared
      // afterwards so it holds no dead references.
      _animationCompoentList.ForEach((animation) =>
      {
        if (animation != null)
        {
          Destroy(animation.gameObject);
        }
      });
      _animationCompoentList.Clear();
    }

    /// <summary>
    /// 引き分けアニメーションを再生します
    /// </summary>
    /// <param name="onComplete">終了イベント</param>
    public SpineAnimationYieldInstruction PlayDrawAnimation(System.Action onComplete = null)
    {
      return _PlaySpineAnimation(
                 SPINE_PATH_DRAW,
                 "animation",
                 onComplete);
    }

    /// <summary>
    /// 敗北アニメーションを再生します
    /// </summary>
    /// <param name="onComplete">終了イベント</param>
    public SpineAnimationYieldInstruction PlayLoseAnimation(System.Action onComplete = null)
    {
      return _PlaySpineAnimation(
          SPINE_PATH_LOSE,
          "animation",
          onComplete);
    }

    /// <summary>
    /// SpineAnimationを再生します
    /// </summary>
    /// <param name="prefabPath">Spine Prefabのパス</param>
    /// <param name="animationName">Spine Animation名</param>
    /// <param name="onComplete">アニメーション再生後の処理</param>
    private SpineAnimationYieldInstruction _PlaySpineAnimation(
      string prefabPath,
      string animationName,
      System.Action onComplete)
    {
      // Unity reports a destroyed component as null. In that case, and when the prefab cannot be
      // loaded, onComplete runs at once and null is returned, which a coroutine treats as a
      // one-frame wait.
      if (this == null)
      {
        onComplete.InvokeSafe();
        return null;
      }

      var instance = _CreateAnimationObject<SkeletonAnimation>(prefabPath, transform);
      if (instance == null)
      {
        onComplete.InvokeSafe();
        return null;
      }

      instance.AnimationName = animationName;
      // The same Complete event also ends the returned SpineAnimationYieldInstruction, which
      // subscribes its own handler.
      instance.state.Complete += delegate
      {
        onComplete.InvokeSafe();
      };

      return new SpineAnimationYieldInstruction(instance);
    }

    /// <summary>
    /// 指定したPrefabからインスタンスを作成し、
    /// InstantiateしたオブジェクトのListに追加します。
    /// </summary>
    private T _CreateAnimationObject<T>(string prefabPath, Transform parent) where T : Component
    {
      var animationPrefab = Resources.Load<T>(prefabPath);
      if (animationPrefab == null)
      {
        Debug.LogError("animationPrefab == null");
        return default(T);
      }

      var instance = Instantiate(animationPrefab);
      if (instance == null)
      {
        Debug.LogError("instance == null");
        return default(T);
      }

      if (parent != null)
      {
        // false keeps the prefab's local position, rotation and scale relative to parent.
        instance.transform.SetParent(parent, false);
      }
      _animationCompoentList.Add(instance);
      return instance;
    }
  }
}
