/*
 * Base for the card detail pages. Both switch sequences slide the widget to x = 0 while keeping y
 * and z. CardDetailParameterContainer overrides the outgoing slide.
 */
using UnityEngine;

using TalsaRa;
using DG.Tweening;
using static DalnomexCommonAnimation;

namespace Home.CardDetail
{
	public class CardDetailUIContainerBase : MonoBehaviourExtend
	{
		[SerializeField]
		private UIWidget containerAnchor;
		[SerializeField]
		protected UIWidget widget;

		public virtual Sequence GetSwitchOutSequence()
		{
			return CommonTransition.SpecifiedSlideOut(widget, new Vector3(0f, transform.localPosition.y, transform.localPosition.z));
		}

		public virtual Sequence GetSwitchInSequence()
		{
			return CommonTransition.SpecifiedSlideOut(widget, new Vector3(0f, transform.localPosition.y, transform.localPosition.z));
		}

		public void SetBottomMargin(int bottomMargin)
		{
			// The height stays at 358: a margin of 20 gives bottom 28 and top 386.
			containerAnchor.bottomAnchor.absolute = bottomMargin + 8;
			containerAnchor.topAnchor.absolute = bottomMargin + 366;
		}
	}
}
