/// <summary>
/// A UIScrollView whose CustomDrag clears mShouldMove whenever scrollEnable is false.
/// </summary>
public class EventKeyVisualScroll : UIScrollView
{
	public bool scrollEnable = true;

	public void CustomDrag()
	{
		if (!scrollEnable) {
			mShouldMove = false;
			return;
		}
	}
}
