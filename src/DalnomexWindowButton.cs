/*
 * Provides the buttons placed along the bottom of a common window. CreateWindowButton and
 * Create<T> instantiate the same prefab under a parent and copy its layer, and OnAwake finds the
 * label and sprite that the other methods write to. Setup stores the click action, writes the
 * label and anchors the sprite to the window base for the chosen side. SetButtonColor only swaps
 * the sprite name, so it can be called before or after Setup.
 */
using System;
using TalsaRa;
using UnityEngine;

public class DalnomexWindowButton : DalnomexButtonBase
{
    public enum ButtonColor
    {
        ORANGE,
        GRAY,
        CYAN
    }

    public enum ButtonSide
    {
        NONE,
        SINGLE_BOTTOM,
        DOUBLE_LEFT,
        DOUBLE_RIGHT,
    }

    UILabel  _label;
    UISprite _sprite;

    /// <summary>
    /// Equals the vertical span Setup gives: from 22 to 96 above the window bottom.
    /// </summary>
    private const int DEFAULT_BUTTON_HEIGHT = 74;


    public static DalnomexWindowButton CreateWindowButton(GameObject parent)
    {
        DalnomexWindowButton btn = Instantiate(Resources.Load<DalnomexWindowButton>("Prefabs/Window/DalnomexCommonWindow/DalnomexWindowButton"));

        btn.MoveParentWithLocalTransform(parent);
        btn.SetLayer(parent.layer);

        return btn;
    }

    protected static T Create<T>(GameObject parent) where T : DalnomexWindowButton
    {
        // Loads the prefab as T, so T must be the component type on that prefab.
        T btn = Instantiate(Resources.Load<T>("Prefabs/Window/DalnomexCommonWindow/DalnomexWindowButton"));

        btn.MoveParentWithLocalTransform(parent);
        btn.SetLayer(parent.layer);

        return btn;
    }


    protected override void OnAwake() {
        _label    = transform.Find("ButtonLabel").GetComponent<UILabel>();
        _sprite   = GetComponent<UISprite>();
    }

    public void Setup(Transform windowBase, ButtonSide pos, string label, Action clickAction)
    {
        onClick = clickAction;
        _label.text = label;

        switch (pos)
        {
            // NONE keeps whatever anchors the prefab already has.
            case ButtonSide.NONE:
                break;

            case ButtonSide.SINGLE_BOTTOM:
                // A single button is centered and 246 wide.
                _sprite.leftAnchor.Set   (windowBase, 0.5f, -123f);
                _sprite.rightAnchor.Set  (windowBase, 0.5f, 123);
                _sprite.bottomAnchor.Set (windowBase, 0f, 22);
                _sprite.topAnchor.Set    (windowBase, 0, 96f);
                break;

            case ButtonSide.DOUBLE_LEFT:
                // The two buttons of a pair sit 18 in from the window edges and leave a 12-pixel
                // gap at the center.
                _sprite.leftAnchor.Set   (windowBase, 0f, 18f);
                _sprite.rightAnchor.Set  (windowBase, 0.5f, -6f);
                _sprite.bottomAnchor.Set (windowBase, 0f, 22f);
                _sprite.topAnchor.Set    (windowBase, 0, 96f);
                break;

            case ButtonSide.DOUBLE_RIGHT:
                _sprite.leftAnchor.Set   (windowBase, 0.5f, 6f);
                _sprite.rightAnchor.Set  (windowBase, 1, -18f);
                _sprite.bottomAnchor.Set (windowBase, 0f, 22f);
                _sprite.topAnchor.Set    (windowBase, 0, 96f);
                break;
        }
    }

    public void SetButtonColor(ButtonColor btnColor)
    {
        // Any other value leaves the current sprite name unchanged.
        switch (btnColor)
        {
            case ButtonColor.ORANGE:
                _sprite.spriteName = "btn_sub_o_001";
                break;
            case ButtonColor.GRAY:
                _sprite.spriteName = "btn_sub_g_002";
                break;
            case ButtonColor.CYAN:
                _sprite.spriteName = "btn_ok_b";
                break;
        }
    }

}
