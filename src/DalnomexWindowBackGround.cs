/*
 * Draws a full-screen backdrop behind a common window and reports clicks on it. Create loads the
 * prefab under the given parent and copies its layer. Awake adds a panel and sizes the image 4
 * pixels past the screen, so 1136 x 640 becomes 1140 x 644, and it sends clicks to
 * OnClickBackscreen. The window then sets the panel depth one below its own.
 */
using System;
using TalsaRa;
using UnityEngine;

public class DalnomexWindowBackGround : MonoBehaviourExtend
{
    [SerializeField]
    private UISprite _image;
    private UIPanel _panel;
    
    private const string PREFAB_PATH = "Prefabs/Window/DalnomexCommonWindow/DalnomexWindowBackGround";
    public Action OnClickBackscreen = null;

    //
    // Static Function
    //

    public static DalnomexWindowBackGround Create(GameObject parent)
    {
        DalnomexWindowBackGround backGround = Instantiate(Resources.Load<DalnomexWindowBackGround>(PREFAB_PATH));

        backGround.MoveParentWithLocalTransform(parent);
        backGround.SetLayer(parent.layer);

        return backGround;
    }

    void Awake()
    {
        _panel = WeakAddComponent<UIPanel>(gameObject);
        _image.width = ((int)ScreenManager.ScreenSize.x) + 4;
        _image.height = ((int)ScreenManager.ScreenSize.y) + 4;

        // Does nothing when no OnClickBackscreen action is set.
        UIEventListener.Get(_image.gameObject).onClick = _OnClickBackscreen;
    }

    void _OnClickBackscreen(GameObject go)
    {
        if (OnClickBackscreen != null)
        {
            OnClickBackscreen();
        }
    }

    public void SetPanelDepth(int value)
    {
        // Relies on _panel from Awake, so it must not be called before the object has woken.
        _panel.depth = value;
    }

}
