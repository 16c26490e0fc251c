/*
 * Base for UI parts built from prefabs. Both static helpers instantiate a part, record the
 * GameObject it belongs under in parent, attach it there keeping local transform values and copy
 * the parent's layer. CreateSimple loads by Resources path and adds the component when the prefab
 * lacks it, while CreateWithPrefab clones a given component.
 */
using TalsaRa;
using UnityEngine;

public class PartsBase : MonoBehaviourExtend
{
    /// <summary>
    /// Set by the create helpers right after instantiation, before the part's Start, so
    /// ContentsBase.FindParent keeps it instead of using the transform parent.
    /// </summary>
    protected GameObject parent;

    /// <summary>
    /// 工数別に.prefabファイルを作成
    ///   スクリプト＝だけアタッチされているGameObjectのプレハブだとしても作る
    ///   生成（GameObject作成）後にスクリプトが生成されるため、
    ///   UnityEngineのスクリプト初期化の流れ的に親ScriptのAWake()内で子ScriptのStart()が呼ばれることがある
    ///   > BuildFormation(早めに復帰するときの) >Tooltip(EventTriggerの登録量増加が原因と思われ)
    /// SimpleのAddComponents版です。総工数短縮やプレハブ自体がない/GameObject作っているだけ/Debugだけ/etc
    /// </summary>
    /// <param name="parent">Parent.</param>
    /// <param name="prefabResourcePath">Prefab resource path.</param>
    public static T CreateSimple<T>(GameObject parent, string prefabResourcePath) where T : PartsBase
    {
        var prefab = (GameObject)Instantiate(Resources.Load(prefabResourcePath));
        T parts = prefab.GetComponent<T>();
        if (parts == null)
        {
            parts = prefab.AddComponent<T>();
        }

        parts.parent = parent;
        parts.AddChildWithLocalTransform(parts.gameObject, parent);
        NGUITools.SetLayer(parts.gameObject, parent.layer);
        return parts;
    }

    /// <summary>
    /// AddChild(小pos/scale調整)入りビージョン役者数が増えたので
    ///   工数は減っていませんが
    /// </summary>
    /// <returns>The with prefab.</returns>
    /// <param name="parent">Parent.</param>
    /// <param name="prefab">Prefab.</param>
    public static T CreateWithPrefab<T>(GameObject parent, T prefab) where T : PartsBase
    {
        var parts = Instantiate(prefab);

        parts.parent = parent;

        if (parts.gameObject != null)
        {
            parts.AddChildWithLocalTransform(parts.gameObject, parent);
            NGUITools.SetLayer(parts.gameObject, parent.layer);
        }
        return parts;
    }


}
