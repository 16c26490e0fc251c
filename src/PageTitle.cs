/*
 * Holds a page title label; a null or empty title hides the object, and any other title is written
 * to the label and shown.
 */
using TalsaRa;
using UnityEngine;

public class PageTitle : MonoBehaviourExtend
{
    [SerializeField] UILabel _titleText;

    public string title
    {
        get { return _titleText.text; }
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void SetTitle(string title)
    {
        if (title == null || title.Length == 0)
        {
            SetActive(false);
            return;
        }

        _titleText.text = title;
        SetActive(true);
    }
}
