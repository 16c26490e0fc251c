/*
 * Panel holding the year and month inputs of the birthday check. The window reads its values as
 * raw strings and does the parsing itself.
 */
using UnityEngine;

public class InputBirthdayContent : TalsaRa.MonoBehaviourExtend
{
    [SerializeField]
    UIInput _labelYear = null;
    [SerializeField]
    UIInput _labelMonth = null;

    public string Year
    {
        get
        {
            // Null when the field is unassigned; otherwise the unvalidated text the user typed.
            return _labelYear != null ? _labelYear.value : null;
        }
    }

    public string Month
    {
        get
        {
            return _labelMonth != null ? _labelMonth.value : null;
        }
    }

    public static InputBirthdayContent Create(GameObject parent)
    {
        InputBirthdayContent content = Instantiate(Resources.Load<InputBirthdayContent>("Prefabs/Window/BuyQuartz/InputBirthdayContent"));
        content.MoveParentWithLocalTransform(parent);
        content.SetLayer(parent.layer);
        return content;
    }
}
