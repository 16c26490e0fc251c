/*
 * A toggle button built on the shared button base. Each click flips the active flag, swaps the
 * sprite between the active and inactive names, recolors the label, then reports the new state
 * through callback. SetStatus changes the state the same way but does not call callback. SetColor
 * records the sprite's color before tinting it, and ResetColor tweens back to that record, so the
 * two are meant to run in that order.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class CheckButtonBase : DalnomexButtonBase
{
    [SerializeField]
    protected bool _active = false;
    [SerializeField]
    protected UISprite button;
    [SerializeField]
    protected UILabel text;
    [SerializeField]
    protected string localizeText;

    [SerializeField]
    protected string buttonActiveSprite = "check_active";
    [SerializeField]
    protected string buttonInactiveSprite = "check_inactive";
    protected Color buttonColor;

    public Action<CheckButtonBase, bool> callback;

    public bool active { get { return _active; } }
    public DalnomexButtonBase checkButton { get { return this; } }

    // ---------------

    void Start() {
        SetLocalizeText(localizeText);
        UpdateContent();
    }

    public void SetLocalizeText(string localize) {
        this.localizeText = localize;
        if (text != null && !string.IsNullOrEmpty(localizeText))
        {
            text.text = Localize.Get(localizeText);
        }
    }

    public void SetLableColorType(DalnomexLabelColor.ColorType type)
    {
        if (text != null)
        {
            DalnomexLabelColor labelColor = text.GetComponent<DalnomexLabelColor>();
            if(labelColor != null)
            {
                labelColor.UpdateColorType(type);
            }
        }
    }

    // ---------------

    public virtual void SetStatus(bool active)
    {
        this._active = active;
        UpdateContent();
    }

    // ---------------

    protected override void OnClickPreTask()
    {
        // The state is flipped before callback runs, so the callback receives the new value.
        SetStatus(!this._active);

        if (callback != null)
        {
            callback(this, this._active);
        }
    }

    protected void UpdateContent()
    {
        // The sprite name follows the flag, and the label turns LINK_BLUE when active and HIT_GRAY
        // when not.
        this.button.spriteName = !this._active ? buttonInactiveSprite : buttonActiveSprite;
        if (text != null)
        {
            DalnomexLabelColor.UpdateLabelColor(text, !this._active ? DalnomexLabelColor.ColorType.HIT_GRAY : DalnomexLabelColor.ColorType.LINK_BLUE);
        }
    }

    public void SetDepth(int depth)
    {
        this.button.depth = depth;
        
        if(text != null)
        {
            this.text.depth = depth;
        }
    }

    protected override void SetColor(Color color)
    {
        if (_ui == null)
        {
            return;
        }

        ClearTweens();
        // The color is captured at call time. If ResetColor runs with no earlier SetColor, this
        // field is still the default all-zero Color.
        buttonColor = this.button.color;

        // The target is a component-wise product; e.g. a white sprite multiplied by (0.5, 0.5,
        // 0.5, 1) tweens to half brightness over 0.16 seconds.
        RegisterTween(DOTween.To(() => this.button.color, (val) => this.button.color = val, color * this.button.color, 0.16f).SetEase(Ease.OutCubic));
        _seq.Play();
    }

    protected override void ResetColor()
    {
        if (_ui == null)
        {
            return;
        }
        ClearTweens();

        Color color = buttonColor;

        RegisterTween(DOTween.To(() => this.button.color, (val) => this.button.color = val, color, 0.16f).SetEase(Ease.OutCubic));
        _seq.Play();
    }
}
