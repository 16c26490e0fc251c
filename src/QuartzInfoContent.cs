/*
 * Panel with two labels for the paid and free quartz counts. Its write-only text properties skip
 * any label left unassigned in the prefab, and Create loads it, attaches it and matches its layer
 * to the parent.
 */
using UnityEngine;


public class QuartzInfoContent : TalsaRa.MonoBehaviourExtend
{
	[SerializeField]
	private UILabel _paidQuartzCount;

    [SerializeField]
    private UILabel _freeQuartzCount;

	public string TextPaid {
		set {
			// A missing label silently drops the text instead of throwing.
			if (_paidQuartzCount != null)
            {
                _paidQuartzCount.text = value;
			}
		}
    }

    public string TextFree {
        set {
            if (_freeQuartzCount != null)
            {
                _freeQuartzCount.text = value;
            }
        }
    }

	public static QuartzInfoContent Create( GameObject parent )
	{
        QuartzInfoContent content = Instantiate( Resources.Load<QuartzInfoContent>("Prefabs/Window/BuyQuartz/QuartzInfoContent") );
		content.MoveParentWithLocalTransform( parent );
		content.SetLayer( parent.layer );
		return content;
	}
}
