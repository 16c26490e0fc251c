// Stands in for NGUI's UIInput: a text field. Its value is shown on its label (or the default text when empty);
// typed text passes the validator and the character limit; changes and submits run their delegates; Type is what a
// device's keyboard gives a selected input (its text, then Done).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public enum InputType { Standard, AutoCorrect, Password }
    public enum Validation { None, Integer, Float, Alphanumeric, Username, Name, Filename }
    public enum KeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
    public enum OnReturnKey { Default, Submit, NewLine }
    public delegate char OnValidate(string text, int charIndex, char addedChar);

    public static UIInput current;
    public static UIInput selection;

    public UILabel label;
    public InputType inputType = InputType.Standard;
    public OnReturnKey onReturnKey = OnReturnKey.Default;
    public KeyboardType keyboardType = KeyboardType.Default;
    public bool hideInput;
    public Validation validation = Validation.None;
    public int characterLimit;
    public string savedAs;
    public Color activeTextColor = Color.white;
    public Color caretColor = new Color(1f, 1f, 1f, 0.8f);
    public Color selectionColor = new Color(1f, 223f / 255f, 141f / 255f, 0.5f);
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public OnValidate onValidate;

    [SerializeField] protected string mValue;
    [System.NonSerialized] protected string mDefaultText = "";
    [System.NonSerialized] protected Color mDefaultColor = Color.white;
    [System.NonSerialized] protected bool mDoInit = true;

    public string defaultText
    {
        get
        {
            if (mDoInit) Init();
            return mDefaultText;
        }
        set
        {
            if (mDoInit) Init();
            mDefaultText = value;
            UpdateLabel();
        }
    }

    public string text { get { return value; } set { this.value = value; } }

    /// <summary>The text in the field; setting it shows it on the label and runs onChange when it differs.</summary>
    public string value
    {
        get
        {
            if (mDoInit) Init();
            return mValue ?? "";
        }
        set
        {
            if (mDoInit) Init();
            value = value ?? "";
            if (value.IndexOf('\0') >= 0) value = value.Replace("\0", "");
            if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
            if (mValue == value) return;
            mValue = value;
            if (!string.IsNullOrEmpty(savedAs)) PlayerPrefs.SetString(savedAs, mValue);
            UpdateLabel();
            ExecuteOnChange();
        }
    }

    public bool isSelected
    {
        get { return selection == this; }
        set
        {
            if (!value) { if (isSelected) UICamera.selectedObject = null; }
            else UICamera.selectedObject = gameObject;
        }
    }

    public bool isEmpty { get { return string.IsNullOrEmpty(mValue); } }

    protected void Init()
    {
        if (!mDoInit || label == null) return;
        mDoInit = false;
        mDefaultText = label.text;
        mDefaultColor = label.color;
    }

    protected virtual void Start()
    {
        if (mDoInit) Init();
        if (!string.IsNullOrEmpty(savedAs) && PlayerPrefs.HasKey(savedAs)) value = PlayerPrefs.GetString(savedAs);
        else UpdateLabel();
    }

    protected void ExecuteOnChange()
    {
        if (current == null && EventDelegate.IsValid(onChange))
        {
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
    }

    /// <summary>Shows the value (hidden as stars for passwords) or the default text when empty.</summary>
    public void UpdateLabel()
    {
        if (label == null) return;
        if (mDoInit) Init();
        if (string.IsNullOrEmpty(mValue))
        {
            label.text = mDefaultText;
            label.color = mDefaultColor;
        }
        else
        {
            label.text = inputType == InputType.Password ? new string('*', mValue.Length) : mValue;
            label.color = activeTextColor;
        }
    }

    /// <summary>Typed text: each character passes the validation (and onValidate) and the limit; the result becomes the value.</summary>
    public virtual void Insert(string text)
    {
        value = Typed(value, text);
    }

    /// <summary>What a device's keyboard gives a selected input: the keyboard's text (the input's value edited to the
    /// given text, each character passing the validation and the limit as typed) becomes the value; Done submits it.</summary>
    public void Type(string text)
    {
        value = Typed("", text);
        Submit();
    }

    string Typed(string start, string text)
    {
        StringBuilder sb = new StringBuilder(start);
        foreach (char ch in text ?? "")
        {
            if (characterLimit > 0 && sb.Length >= characterLimit) break;
            char c = ch;
            if (onValidate != null) c = onValidate(sb.ToString(), sb.Length, c);
            else if (validation != Validation.None) c = Validate(sb.ToString(), sb.Length, c);
            if (c == 0) continue;
            sb.Append(c);
        }
        return sb.ToString();
    }

    protected char Validate(string text, int pos, char ch)
    {
        switch (validation)
        {
            case Validation.Integer:
                if (ch >= '0' && ch <= '9') return ch;
                if (ch == '-' && pos == 0 && !text.Contains("-")) return ch;
                return (char)0;
            case Validation.Float:
                if (ch >= '0' && ch <= '9') return ch;
                if (ch == '-' && pos == 0 && !text.Contains("-")) return ch;
                if (ch == '.' && !text.Contains(".")) return ch;
                return (char)0;
            case Validation.Alphanumeric:
            case Validation.Username:
            case Validation.Filename:
                if ((ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9')) return validation == Validation.Username ? char.ToLowerInvariant(ch) : ch;
                if (validation == Validation.Filename && ch != '/' && ch != '\\' && ch != ':' && ch != '*' && ch != '?' && ch != '"' && ch != '<' && ch != '>' && ch != '|') return ch;
                return (char)0;
            case Validation.Name:
                if (char.IsLetter(ch) || ch == ' ' || ch == '\'') return ch;
                return (char)0;
        }
        return ch;
    }

    /// <summary>Runs the onSubmit delegates (as the return key would).</summary>
    public void Submit()
    {
        if (NGUITools.GetActive(this) && current == null)
        {
            current = this;
            try { EventDelegate.Execute(onSubmit); }
            finally { current = null; }
        }
    }

    public void RemoveFocus() { isSelected = false; }

    protected virtual void OnSelect(bool isSelected)
    {
        if (isSelected) selection = this;
        else if (selection == this) selection = null;
    }
}
