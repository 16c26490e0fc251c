/*
 * Button that does not tint on press. SetButtonActive toggles its collider and dims it to 0.3
 * alpha when inactive.
 */
namespace Home
{
	using UnityEngine;
	
	public class ExchangeItemAddButton : DalnomexButtonBase
	{
        protected override bool isPressChangeColor
		{
			get { return false; }
		}
		
		public void SetButtonActive(bool active)
		{
            enabledCollider = active;
            widget.alpha = active ? 1.0f : 0.3f;
		}
	}
}
