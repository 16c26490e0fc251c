/*
 * Computes a list's visible rectangle from margins and applies it to a ListDragArea and its
 * UIPanel clip region, then re-lays the scroll bar. Each margin is measured from a chosen
 * reference (a screen edge or the centre), set through chainable setters before ApplyTo.
 * Coordinates are centred on the screen and sized by ScreenManager.
 */
using TalsaRa;
using UnityEngine;

public class ListAreaSizeChanger {

	public enum AreaHeightRelativeFrom{
		TOP,
		BOTTOM,
		CENTER,
	}

	public enum AreaLeftRelativeFrom {
		LEFT,
		CENTER
	}

	public enum AreaRightRelativeFrom  {
		RIGHT,
		CENTER,
	}
	
	private AreaHeightRelativeFrom topRelative;
	
	private float topMargin;
	
	/// <summary>
	/// Set explicitly because the enum default TOP would measure the bottom margin from the top
	/// edge; the other references default to TOP, LEFT and RIGHT.
	/// </summary>
	private AreaHeightRelativeFrom bottomRelative = AreaHeightRelativeFrom.BOTTOM;


	private float bottomMargin;

	private AreaLeftRelativeFrom leftRelative;

	private float leftMargin;

	private AreaRightRelativeFrom rightRelative;
	
	private float rightMargin;

	private float clipMargin;
	
	public ListAreaSizeChanger(){
		
	}
	
	public ListAreaSizeChanger(float topMargin , float bottomMargin){
		this.topMargin = topMargin;
		this.bottomMargin = bottomMargin;
	}


	public ListAreaSizeChanger(float topMargin , float bottomMargin,float leftMargin ,float rightMargin){
		this.topMargin = topMargin;
		this.bottomMargin = bottomMargin;

		this.leftMargin = leftMargin;
		this. rightMargin = rightMargin;
	}
	private Vector2 ScreenHalfSize{
		get{
			return TalsaRa.ScreenManager.ScreenHalfSize;
		}
	}

	private Vector3 ScreenSize{
		get{
			return TalsaRa.ScreenManager.ScreenSize;
		}
	}


	/// <summary>
	/// Turns the top margin into a distance down from the top edge: with height 1136 and margin
	/// 100, TOP gives 100, CENTER gives 668 and BOTTOM gives 1036.
	/// </summary>
	private float GetTopMargin(){
		float topMargin = 0;
		if (this.topRelative == AreaHeightRelativeFrom.TOP) {
			topMargin = this.topMargin;
		} else if (this.topRelative == AreaHeightRelativeFrom.CENTER) {
			topMargin = ScreenHalfSize.y + this.topMargin;
		} else if (this.topRelative == AreaHeightRelativeFrom.BOTTOM) {
			topMargin = ScreenSize.y - this.topMargin;
		}
		return topMargin;
	}

	/// <summary>
	/// Same conversion for the bottom, giving a distance up from the bottom edge.
	/// </summary>
	private float GetBottomMargin(){
		float bottomMargin = 0;
		if (this.bottomRelative == AreaHeightRelativeFrom.BOTTOM) {
			bottomMargin = this.bottomMargin;
		} else if (this.bottomRelative == AreaHeightRelativeFrom.CENTER) {
			bottomMargin = ScreenHalfSize.y + this.bottomMargin;
		} else if (this.bottomRelative == AreaHeightRelativeFrom.TOP) {
			
			bottomMargin = ScreenSize.y - this.bottomMargin;
		}
		return bottomMargin;
	}

	private float GetLeftMargin(){
		float leftMargin = 0;
		if (this.leftRelative == AreaLeftRelativeFrom.LEFT) {
			leftMargin = this.leftMargin;
		} else if (this.leftRelative == AreaLeftRelativeFrom.CENTER) {
			leftMargin = ScreenHalfSize.x + this.leftMargin;
		}
		
		return leftMargin;
	}
	
	private float GetRightMargin(){
		float rightMargin = 0;
		if (this.rightRelative == AreaRightRelativeFrom.RIGHT) {
			rightMargin = this.rightMargin;
		} else if (this.rightRelative == AreaRightRelativeFrom.CENTER) {
			rightMargin = ScreenHalfSize.x + this.rightMargin;
		}
		
		return rightMargin;
	}

	/// <summary>
	/// UIPanelの上側のマージン指定
	/// </summary>
	public ListAreaSizeChanger SetTopMargin(float margin){
		// The reference set earlier, or TOP by default, is kept; only the amount changes.
		this.topMargin = margin;
		return this;
	}
	/// <summary>
	/// UIPanelの上側のマージン指定と指定の元となる画面の一部を指定
	/// </summary>
	public ListAreaSizeChanger SetTopMargin(AreaHeightRelativeFrom relative , float margin){
		topRelative = relative;
		this.topMargin = margin;
		return this;
	}

	/// <summary>
	/// UIPanelの下側のマージン指定
	/// </summary>
	public ListAreaSizeChanger SetBottomMargin(float margin){
		this.bottomMargin = margin;
		return this;
	}

	/// <summary>
	/// UIPanelの下側のマージン指定と指定の元となる画面の一部を指定
	/// </summary>
	public ListAreaSizeChanger SetBottomMargin(AreaHeightRelativeFrom relative , float margin){
		bottomRelative = relative;
		this.bottomMargin = margin;
		return this;
	}

	/// <summary>
	/// UIPanelの左側のマージン指定
	/// </summary>
	public ListAreaSizeChanger SetLeftMargin(float margin){
		this.leftMargin = margin;
		return this;
	}
	
	/// <summary>
	/// UIPanelの左側のマージン指定と指定の元となる画面の一部を指定
	/// </summary>
	public ListAreaSizeChanger SetLeftMargin(AreaLeftRelativeFrom relative , float margin){
		this.leftRelative = relative;
		this.leftMargin = margin;
		return this;
	}

	/// <summary>
	/// UIPanelの右側のマージン指定
	/// </summary>
	public ListAreaSizeChanger SetRightMargin(float margin){
		this.rightMargin = margin;
		return this;
	}
	
	/// <summary>
	/// UIPanelの右側のマージン指定と指定の元となる画面の一部を指定
	/// </summary>
	public ListAreaSizeChanger SetRightMargin(AreaRightRelativeFrom relative , float margin){
		this.rightRelative = relative;
		this.rightMargin = margin;
		return this;
	}

	/// <summary>
	/// クリッピング領域のマージン指定（上下に分けて、それぞれに適用される。
	/// 例）left=-320 right=320 topMargin=100 bottomMargin=200 → left=-320 right=320 Top=+50 bottom=-50）
	/// </summary>
	public ListAreaSizeChanger SetClipMargin(float margin){
		this.clipMargin = margin;
		return this;
	}

	/// <summary>
	/// With a 640x1136 screen, left and right 20, top 100 and bottom 200 from their own edges: x =
	/// -300, y = -368, width 600, height 836.
	/// </summary>
	private Rect CreateRect(){
		
		float x = -ScreenHalfSize.x + GetLeftMargin();
		float y = -ScreenHalfSize.y + GetBottomMargin();
		
		float width = ScreenSize.x- GetLeftMargin() - GetRightMargin();
		float height = ScreenSize.y - GetTopMargin() - GetBottomMargin();
		
		return new Rect (x, y, width,height);
	}
	
	private Vector4 CreateClippingArea(UIPanel panel , Rect rect){
		Vector4 baseClipRegion = panel.baseClipRegion;
		// Midpoint between the top and bottom edges, (568 - 100 + (-568 + 200)) / 2 = 50 for the
		// example above; x is kept from the panel.
		baseClipRegion.y = (ScreenManager.ScreenHalfSize.y - GetTopMargin() + (-ScreenManager.ScreenHalfSize.y + GetBottomMargin())) / 2;
		
		baseClipRegion.z = rect.width;
		// clipMargin is added to the height only; the width matches the rect.
		baseClipRegion.w = rect.height + clipMargin;
		
		return baseClipRegion;
	}

	/// <summary>
	/// 指定のDragAreaにマージンを適用する
	/// </summary>
	public void ApplyTo(ListDragArea listDragArea){
		// Needs a UIPanel on the same GameObject as the drag area.
		UIPanel uiPanel = listDragArea.gameObject.GetComponent<UIPanel>();

		var rect = CreateRect();
		// Drag and view areas share the same rect.
		listDragArea.DragRect = listDragArea.ViewRect = rect;
		uiPanel.baseClipRegion = CreateClippingArea(uiPanel , rect);
		
		SetScrollBarParameter(listDragArea.ScrollBar);
	}

	/// <summary>
	/// Does nothing for a null bar; otherwise re-anchors the back first so the height read below is
	/// current.
	/// </summary>
	public static void SetScrollBarParameter(ListScrollBar scrollBar){
		if (scrollBar != null) {
			scrollBar.scrollBarBack.ResetAndUpdateAnchors();
			
			scrollBar.scrollBaseLength = scrollBar.scrollBarBack.height;
			var adjustSpace = 10f + scrollBar.scrollBarBack.transform.localPosition.y;
			// E.g. a back of height 400 at local y -20 gives length 400 and base position 200 +
			// (10 - 20) = 190.
			scrollBar.scrollBasePos = scrollBar.scrollBarBack.height / 2 + adjustSpace;
		}
	}


}
