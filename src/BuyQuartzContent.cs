/*
 * Scrollable panel for the quartz shop list. It is loaded from a prefab and attached under a
 * parent, and it lets the owning window reach its status button and query or reset its scroll
 * view.
 */
using UnityEngine;

public class BuyQuartzContent : TalsaRa.MonoBehaviourExtend {
    [SerializeField]
    private DalnomexButtonBase _btnQuartzStatus = null;

    [SerializeField]
    private UIScrollView _scrlView = null;

    public DalnomexButtonBase ButtonQuartzStatus
    {
        get
        {
            return _btnQuartzStatus;
        }
    }

    public static BuyQuartzContent Create( GameObject parent )
	{
        BuyQuartzContent content = Instantiate( Resources.Load<BuyQuartzContent>("Prefabs/Window/BuyQuartz/BuyQuartzContent") );
		content.MoveParentWithLocalTransform( parent );
		content.SetLayer( parent.layer );
		return content;
	}

    public bool GetScrollActive()
    {
        // Returns false instead of failing when no scroll view is assigned. ResetPosition has no
        // such check and needs one assigned.
        return _scrlView!= null && NGUITools.GetActive(_scrlView);
    }

    public void ResetPosition()
    {
        _scrlView.ResetPosition();
    }
}
