/*
 * Coordinates a vertical drag list with a horizontal key-visual carousel on the event top screen.
 * Initialize registers one drag cell and finds the carousel components; StartKeyVisualLoad builds
 * carousel cells and waits for an image; SetDragArea fits the drag list to the scroll panel. Each
 * frame, whichever direction first moves 15 units locks the other, and releasing the touch unlocks
 * both.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Home.Event
{
	public class EventTopScrollController : MonoBehaviour {
		/// <summary>
		/// Distance in totalDelta units a drag must cover on its axis before the other direction is
		/// locked.
		/// </summary>
		private const float SCROLL_MOVE_THRESHOLD = 15f;

		[SerializeField]
		private UIPanel _scrollPanel = null;

		[SerializeField]
		private TextureAssetLoader _keyVisualPrefab = null;

		[SerializeField]
		private GameObject _keyVisualArrow = null;

		[SerializeField]
		private TalsaRa.ListDragArea _dragArea = null;

		[SerializeField]
		private TalsaRa.ListRealCellBase _dragCell = null;

		[SerializeField]
		private TalsaRa.ListDragObject _dragObject = null;

		private DalnomexInfiniteScroll _keyVisualInfinitScroll;
		private EventKeyVisualScroll _keyVisualScroll;
		private UIPanel _keyVisualPanel;

		/// <summary>
		/// Single virtual cell at index 0 given to the drag area by SetDragArea.
		/// </summary>
		private List<TalsaRa.ListVirtualCellBase> _cellList;

		private bool _keyVisualScrollPressed = false;
		/// <summary>
		/// Set once a direction has won, so the checks stop until the touch is released.
		/// </summary>
		bool _isScrolling = false;

		private Network.EventDataInfo _eventInfo;

		Dictionary<GameObject, EventKeyVisualScroll> _eventKeyVisualScrolls = new Dictionary<GameObject, EventKeyVisualScroll>();

		/// <summary>
		/// Must run before Update, which uses _keyVisualScroll and _dragObject through
		/// InitializeScrollStatus.
		/// </summary>
		public void Initialize(GameObject keyVisualScroll) {
			_dragArea.CellAdd(_dragCell);
			var cell = new TalsaRa.ListVirtualCellBase();
			cell.Index = 0;
			_cellList = new List<TalsaRa.ListVirtualCellBase>();
			_cellList.Add(cell);

			_keyVisualInfinitScroll = keyVisualScroll.GetComponent<DalnomexInfiniteScroll>();
			_keyVisualScroll = keyVisualScroll.GetComponent<EventKeyVisualScroll>();
			_keyVisualPanel = keyVisualScroll.GetComponent<UIPanel>();
			InitializeScrollStatus();
		}

		public void StartKeyVisualAutoScroll() {
			// Auto scroll starts only with two or more cells.
			if (_keyVisualInfinitScroll != null && _keyVisualInfinitScroll.CellCount > 1) {
				_keyVisualInfinitScroll.StartAutoScroll();
			}
		}

		public IEnumerator StartKeyVisualLoad(Network.EventDataInfo eventInfo){
			// Set by whichever load finishes first, so the wait ends once one image is ready, not
			// all.
			var kvfinish = false;

			_eventInfo = eventInfo;

			// Without a key-visual list a single cell shows keyVisualId, with no drag handler and
			// no cell-change callback.
			if (_eventInfo.keyVisualIds == null || _eventInfo.keyVisualIds.Length == 0) {
				_keyVisualInfinitScroll.CreateCells(1, _keyVisualPrefab, param => {
					var loader = param.component.GetComponent<TextureAssetLoader>();

					loader.LoadAsset(_eventInfo.keyVisualId, (load) => {
						kvfinish = true;
					});
				});
			} else {
				_keyVisualInfinitScroll.CreateCells(_eventInfo.keyVisualIds.Length, _keyVisualPrefab, param => {
					var loader = param.component.GetComponent<TextureAssetLoader>();
					UIEventListener.Get(param.component.gameObject).onDrag = OnKeyVisualDrag;

					loader.LoadAsset(_eventInfo.keyVisualIds[param.index], (load) => {
						kvfinish = true;
					});
				});
				// After the carousel moves, the cell it reports gets the image for its index and
				// the drag handler again.
				_keyVisualInfinitScroll.onMoveEndCell = _ChangeKeyVisual;
			}

			// The arrow appears only when there are two or more key visuals.
			if (_eventInfo.keyVisualIds != null && _eventInfo.keyVisualIds.Length > 1) {
				_keyVisualArrow.SetActive(true);
			} else {
				_keyVisualArrow.SetActive(false);
			}

			yield return new WaitUntil(() => kvfinish);

			// The panel returns to its origin with zero clip offset once loading ends.
			ResetKeyVisualPanel();
		}

		private void _ChangeKeyVisual(AbstInfiniteScroll<Component>.ScrollCellParam param){
			if (param != null) {
				var loader = param.component.GetComponent<TextureAssetLoader>();
				if (loader != null) {
					UIEventListener.Get(param.component.gameObject).onDrag = OnKeyVisualDrag;
					loader.LoadAsset(_eventInfo.keyVisualIds[param.index],null);
				}
			}
		}

		private void ResetKeyVisualPanel() {
			_keyVisualPanel.transform.localPosition = Vector3.zero;
			_keyVisualPanel.clipOffset = Vector2.zero;
		}

		/// <summary>
		/// Turns the clip region (center x,y, size z,w) plus clipOffset into a corner-based rect;
		/// for region (0,0,640,960) and offset (0,0) the rect is x -320, y -480, 640 by 960, and
		/// the drag cell is sized to the given height.
		/// </summary>
		public void SetDragArea(float height) {
			float x = _scrollPanel.clipOffset.x + _scrollPanel.baseClipRegion.x - 0.5f * _scrollPanel.baseClipRegion.z;
			float y = _scrollPanel.clipOffset.y + _scrollPanel.baseClipRegion.y - 0.5f * _scrollPanel.baseClipRegion.w;
			float width = _scrollPanel.baseClipRegion.z;
			float wheight = _scrollPanel.baseClipRegion.w;
			var rect = new Rect(x, y, width, wheight);
			_dragArea.DragRect = rect;
			_dragArea.ViewRect = rect;
			_dragArea.CellHeight = height;

			var widget = _dragCell.GetComponent<UIWidget>();
			widget.SetRect(-widget.localSize.x / 2, -height / 2, widget.localSize.x, height);
			_dragArea.SetVirtualCellList(_cellList);
			_dragArea.SortUpdate();
			_dragArea.SetInitialize();
		}

		void Update() {
			// A release resets both directions to enabled.
			if (TalsaRa.InputManager.isFirstUp) {
				InitializeScrollStatus();
			}

			if (!_isScrolling) {
				// For example a vertical totalDelta of -20 while the list moves disables the
				// carousel for the rest of the touch.
				if (_dragObject.IsScrollMove) {
					var delta = TalsaRa.InputManager.totalDelta;
					if (Mathf.Abs(delta.y) >= SCROLL_MOVE_THRESHOLD) {
						_isScrolling = true;
						_keyVisualScroll.scrollEnable = false;
					}
				}

				// Both checks run in the same frame, so both directions can lock together.
				if (_keyVisualScroll.isDragging) {
					if (Mathf.Abs(TalsaRa.InputManager.totalDelta.x) >= SCROLL_MOVE_THRESHOLD) {
						_isScrolling = true;
						_dragObject.scrollEnable = false;
					}
				}
			}
		}

		private void InitializeScrollStatus() {
			_dragObject.scrollEnable = true;
			_keyVisualScroll.scrollEnable = true;
			_isScrolling = false;
		}

		/// <summary>
		/// Finds the carousel owning the dragged cell, caching only non-null results per object,
		/// and lets CustomDrag stop its movement while it is locked.
		/// </summary>
		private void OnKeyVisualDrag(GameObject view, Vector2 delta) {
			var dragView = view.GetComponent<UIDragScrollView>();
			if (dragView == null) {
				return;
			}

			var scrollView = _eventKeyVisualScrolls.GetSafe(view);
			if (scrollView == null) {
				scrollView = dragView.scrollView.GetComponent<EventKeyVisualScroll>();
				if (scrollView != null) {
					_eventKeyVisualScrolls[view] = scrollView;
				}
			}

			if (scrollView) {
				scrollView.CustomDrag();
			}
		}
	}
}
