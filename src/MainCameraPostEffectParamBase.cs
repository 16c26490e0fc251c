/*
 * Base for main-camera post effects. Awake creates a material from the subclass's shader and then
 * calls the OnAwake hook, and OnDestroy destroys that material. A caller supplies targets through
 * InitializeRenderTexture before recording commands, sorts effects with CompareTo, and polls
 * ResetDirty to learn of changes.
 */
using UnityEngine;
using UnityEngine.Rendering;

public abstract class MainCameraPostEffectParamBase : MonoBehaviour, System.IComparable<MainCameraPostEffectParamBase>
{
    protected Material material;
    protected RenderTargetIdentifier target { get; private set; }
    protected RenderTargetIdentifier subTarget { get; private set; }
    protected RenderTexture targetTexture { get; private set; }
    protected bool isDirty { get; set; }

    protected abstract Shader shader { get; }

    public abstract int order { get; }

    public abstract void OnUpdateCommand(CommandBuffer commandBuffer);

    private void Awake()
    {
        material = new Material(shader);
        material.hideFlags = HideFlags.DontSave;

        // Runs after the material exists, so subclasses can set its properties here.
        OnAwake();
    }

    protected virtual void OnAwake()
    {
    }

    public void OnDestroy()
    {
        if(material != null)
        {
            Object.DestroyImmediate(material);
            material = null;
        }
    }

    public void SetDirty()
    {
        isDirty = true;
    }

    public bool ResetDirty()
    {
        // Returns the prior flag and clears it, so each SetDirty is reported once.
        var isDirtyBack = isDirty;
        isDirty = false;

        return isDirtyBack;
    }

    public int CompareTo(MainCameraPostEffectParamBase other)
    {
        // Sorts ascending: order 0 against 5 gives -5, so the order-0 effect comes first.
        return order - other.order;
    }

    public void InitializeRenderTexture(RenderTargetIdentifier target, RenderTexture targetTexture, RenderTargetIdentifier subTarget)
    {
        // OnUpdateCommand uses these values, so this must run before it.
        this.target = target;
        this.subTarget = subTarget;
        this.targetTexture = targetTexture;
    }
}
