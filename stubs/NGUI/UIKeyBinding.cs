// Stands in for NGUI's UIKeyBinding: a key (e.g. Escape for the back key) that presses and clicks this object.
using UnityEngine;

public class UIKeyBinding : MonoBehaviour
{
    public enum Action { PressAndClick, Select, All }
    public enum Modifier { Any, Shift, Control, Alt, None }

    public KeyCode keyCode = KeyCode.None;
    public Modifier modifier = Modifier.Any;
    public Action action = Action.PressAndClick;

    [System.NonSerialized] bool mIgnoreUp;
    [System.NonSerialized] bool mIsInput;
    [System.NonSerialized] bool mPress;

    protected virtual void Start()
    {
        // Only notes whether a UIInput is present; NGUI also hooks that input's onSubmit to set
        // mIgnoreUp, which here never becomes true.
        mIsInput = GetComponent<UIInput>() != null;
    }

    /// <summary>
    /// Both are empty here; NGUI's UIKeyBinding adds itself to, and removes itself from, a static
    /// list of active bindings in these two.
    /// </summary>
    protected virtual void OnEnable() { }
    protected virtual void OnDisable() { }

    protected virtual bool IsModifierActive()
    {
        bool shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
        bool ctrl = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
        bool alt = Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt);
        switch (modifier)
        {
            case Modifier.Any: return true;
            case Modifier.Shift: return shift;
            case Modifier.Control: return ctrl;
            case Modifier.Alt: return alt;
            case Modifier.None: return !shift && !ctrl && !alt;
        }
        return false;
    }

    /// <summary>Each frame: the key going down presses the object, coming up releases and clicks it.</summary>
    protected virtual void Update()
    {
        if (keyCode == KeyCode.None || !IsModifierActive()) return;
        bool keyDown = Input.GetKeyDown(keyCode);
        bool keyUp = Input.GetKeyUp(keyCode);
        if (keyDown) mPress = true;

        if (action == Action.PressAndClick || action == Action.All)
        {
            if (keyDown)
            {
                UICamera.currentTouch = new UICamera.MouseOrTouch { key = keyCode };
                OnBindingPress(true);
                UICamera.currentTouch = null;
            }
            if (mPress && keyUp)
            {
                UICamera.currentTouch = new UICamera.MouseOrTouch { key = keyCode };
                OnBindingPress(false);
                OnBindingClick();
                UICamera.currentTouch = null;
            }
        }
        if (action == Action.Select || action == Action.All)
        {
            if (keyUp)
            {
                if (mIsInput)
                {
                    if (!mIgnoreUp && !UICamera.inputHasFocus && mPress) UICamera.selectedObject = gameObject;
                    mIgnoreUp = false;
                }
                else if (mPress)
                {
                    UICamera.selectedObject = gameObject;
                }
            }
        }
        if (keyUp) mPress = false;
    }

    protected virtual void OnBindingPress(bool pressed)
    {
        UICamera.Notify(gameObject, "OnPress", pressed);
    }

    protected virtual void OnBindingClick()
    {
        UICamera.Notify(gameObject, "OnClick", null);
    }
}
