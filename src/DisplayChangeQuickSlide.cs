/*
 * Slides two displays sideways at the same time. First the source finishes disabling and the
 * destination enables with the handed-over Parameter. After one frame, both anchors tween together
 * with OutCubic easing over duration seconds, and ChangeEnd then completes both sides.
 */
using UnityEngine;
using System.Collections;

using DG.Tweening;

using TalsaRa;

/// <summary>
///  DisplayのQuickSlide用のトランジションロジック
/// </summary>
public class DisplayChangeQuickSlide : DisplayChangeLogicBase
{
    public DisplayChangeQuickSlide(DisplayBase from,DisplayBase to,bool left, IDisplayChangeParameter parameter) : base(from,to,parameter)
    {
        this.left = left;
        duration = 0.8f;
    }

    public float duration { get; set; }

	public override IEnumerator ChangeCoroutine(DisplayChanger changer)
	{
		yield return FromDisplay.StartCoroutine (FromDisplay.OnDisableStartCoroutine ());

        ToDisplay.Parameter = Parameter;

		yield return ToDisplay.StartCoroutine (ToDisplay.OnEnableStartCoroutine ());
		yield return 0;

        var prev = offset;
        var next = prev * -1;
        // With left true, the destination starts at (1.2, 0) and the source moves to (-1.2, 0).
        // With left false both signs flip: the destination enters from (-1.2, 0) and the source
        // leaves to (1.2, 0).
        if (!left)
        {
            prev *= -1;
            next *= -1;
        }
        var fromAnchor = FromDisplay.GetDisplayAnchor();
        var toAnchor = ToDisplay.GetDisplayAnchor();
        toAnchor.relativeOffset = prev;
        var seq = DOTween.Sequence();
        seq.Append(
            DOTween.To(() => fromAnchor.relativeOffset, x => fromAnchor.relativeOffset = x, next, duration)
            .SetEase(Ease.OutCubic)
        );
        // Join runs the destination tween alongside the appended source tween, so both finish
        // together.
        seq.Join(
            DOTween.To(() => toAnchor.relativeOffset, x => toAnchor.relativeOffset = x, Vector2.zero, duration)
            .SetEase(Ease.OutCubic)
        );
        seq.Play();
        yield return seq.WaitForCompletion();
    }

	public override void ChangeEnd (DisplayChanger changer)
	{
		FromDisplay.OnDisableComplete ();
		ToDisplay.OnEnableComplete ();
	}

    private bool left;
    private readonly Vector2 offset = new Vector2(1.2f, 0f);
}
