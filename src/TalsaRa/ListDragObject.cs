/*
 * Moves a list's content object along one axis and keeps a small pool of real cells bound to
 * whichever virtual cells fall inside the view. UpdateList reads press state from the settings
 * object on each call and turns it into a per-call scroll offset. That offset gets edge
 * resistance, inertia and spring-back, is written into the transform, and then UpdateContents
 * runs. UpdateContents walks every virtual cell from the drag area and gives each visible one's
 * index to the real cell it names, which then moves and redraws. SetDragArea has to run before
 * most other methods, since they read the drag area, and Initialize seeds the indices and turns
 * scrolling on.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace TalsaRa
{
    public class ListDragObject : MonoBehaviourExtend
    {
        public enum ScrollDirection
        {
            HORIZONTAL,
            VERTICAL
        }

        /// <summary>
        /// Gates all press and inertia handling in UpdateList; Awake sets it false until Initialize
        /// sets it true, so before that UpdateList only rebinds contents.
        /// </summary>
        public bool scrollEnable { get; set; }

        public bool IsScrollMove { get; private set; }

        /// <summary>
        /// Set true on the first frame of each press and cleared when the drag travels far enough,
        /// when the press began outside the hit area, or when the content moves by one unit or
        /// more, so a press that scrolls is not taken as a click.
        /// </summary>
        public bool IsClickEnable { get; private set; }

        /// <summary>
        /// edgeStart and edgeEnd bound the content position on the scroll axis; positions outside
        /// them get drag resistance and spring back on release, and CheckEnableDrag requires
        /// edgeStart &lt;= edgeEnd.
        /// </summary>
        public float edgeStart {get; set;}

        public float edgeEnd {get; set; }

        public int realCellCount{
            get{
                if(_cellList != null){
                    return _cellList.Count;
                }
                return 0;
            }
        }
        
        /// <summary>
        /// Pool of real cells in the order AddCell added them; a virtual cell's RealCellIndex is an
        /// index into this list.
        /// </summary>
        protected List<ListRealCellBase> _cellList;

        private ListDragArea _dragArea;

        private bool _dragEnable;

        /// <summary>
        /// Movement on the scroll axis applied by the current UpdateList; after release it carries
        /// over between calls as inertia.
        /// </summary>
        private float _scrollOffset;

        private float _margin1;

        private int _count1;
        private int _count2;

        /// <summary>
        /// Last spring started here; it is disabled when the user drags or a new position is set so
        /// it does not pull against that movement.
        /// </summary>
        private SpringPosition _scrollSpring;
        private ListDragObjectSettingBase _settings;
        /// <summary>
        /// Press position from the first frame of a press that began in the hit area, used to
        /// measure total travel for click cancelling.
        /// </summary>
        private Vector2 _inputFirstPosition;

        private void Awake()
        {
            _cellList = new List<ListRealCellBase>();
            scrollEnable = false;
            IsScrollMove = false;
            IsClickEnable = false;
            _dragEnable = false;
            // The settings object supplies the press state as well as tuning values such as
            // clickDistance, dampenScale and springPower.
            _settings = new ListDragObjectSetting();
        }

        private void Start()
        {
        }

        public void SetDragArea(ListDragArea dragArea)
        {
            _dragArea = dragArea;
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<ListRealCellBase> GetRealCellsAll ()
        {
            if( _cellList != null ){
                return _cellList.AsReadOnly();
            }
            return (new List<ListRealCellBase>()).AsReadOnly();
        }

        /// <summary>
        /// Splits the pool into lines of MaxPerLine cells in pool order and keeps in each line only
        /// the cells whose rect, shifted by this object's position, overlaps ViewRect. A line is
        /// added even when empty, so 10 cells with MaxPerLine 4 always give 3 lines.
        /// </summary>
        public List<List<ListRealCellBase>> GetRealCellsInView(){
            List<List<ListRealCellBase>> result = new List<List<ListRealCellBase>>();
            List<ListRealCellBase> current = null;
            for (int i = 0; i < _cellList.Count; ++i)
            {
                Rect rect = new Rect();
                rect.size = _cellList[i].CellSize;
                rect.center = _cellList[i].localPosition + transform.localPosition;

                if (i % _dragArea.MaxPerLine == 0)
                {
                    current = new List<ListRealCellBase>();
                    result.Add(current);
                }
                if (_dragArea.ViewRect.Overlaps(rect))
                {
                    current.Add(_cellList[i]);
                }
            }
            return result;
        }

        /// <summary>
        /// Each call advances scrolling by one step and then rebinds cells. With an empty pool it
        /// returns before touching anything.
        /// </summary>
        public void UpdateList()
        {
            if(_cellList == null || _cellList.Count == 0){
                return;
            }
            if(scrollEnable){
                float currentPos;
                if(_dragArea.ScrollDirection == ScrollDirection.VERTICAL){
                    currentPos = transform.localPosition.y;
                }else{
                    currentPos = transform.localPosition.x;
                }

                if(_settings.inputDown){

                    // Only the first frame of a press decides whether it drags; a press that
                    // starts outside the hit area never drags until it is released.
                    if (_settings.inputFirstDown){
                        if(_dragArea.CheckPointInHitArea(_settings.inputPosition)){
                            _dragEnable = true;
                            _inputFirstPosition = _settings.inputPosition;
                        }else{
                            _dragEnable = false;
                        }
                        IsClickEnable = true;
                    }

                    if(_dragEnable){
                        Vector2 touchDelta = _settings.inputPosition - _inputFirstPosition;
                        float sqrMagnitude = touchDelta.sqrMagnitude;

                        int factor = 1;
                        // clickDistance is compared with the squared travel, so it acts as a
                        // squared threshold, and the click is only cancelled once
                        // InputManager.pressTime is also over 1.0.
                        if (IsClickEnable && sqrMagnitude > _settings.clickDistance * factor && InputManager.pressTime > 1.0f) {
                            IsClickEnable = false;
                        }
                        // The offset is this frame's input delta, not the travel since the press
                        // began, so the content follows the finger frame by frame.
                        _scrollOffset = _dragArea.ScrollDirection == ScrollDirection.VERTICAL ? _settings.inputDelta.y: _settings.inputDelta.x;
                        IsScrollMove = true;

                        // Past an edge the delta is scaled for resistance; for example, a delta of
                        // 20 with edgeOffsetScale 0.5 moves the content only 10.
                        if (currentPos < edgeStart || currentPos > edgeEnd){
                            _scrollOffset *= _settings.edgeOffsetScale;
                        }

                        if(_scrollSpring != null){
                            // 手でドラッグしているときはスプリング効果はいらないので
                            _scrollSpring.enabled = false;
                        }
                    }else{
                        _scrollOffset = 0;
                        IsClickEnable = false;
                    }

                }else{
                    IsScrollMove = false;
                        // After release, spring-back and inertia only apply while the content can
                        // scroll.
                        if(CheckEnableDrag()) {
                            // If the next position would pass edgeStart, a spring toward it starts
                            // and the remaining offset is halved; the target vector is 0 on the
                            // other axis.
                            if(currentPos + _scrollOffset < edgeStart){
                                // スプリング効果ONにして、大きく引っ張られるモーションを作成
                                _scrollSpring = SpringPosition.Begin(
                                    gameObject,
                                    _dragArea.ScrollDirection == ScrollDirection.HORIZONTAL ? new Vector3(edgeStart, 0) : new Vector3(0, edgeStart),
                                    _settings.springPower);
                                _scrollOffset *= 0.5f;
                            }else if(currentPos + _scrollOffset > edgeEnd){
                                _scrollSpring = SpringPosition.Begin(
                                    gameObject,
                                    _dragArea.ScrollDirection == ScrollDirection.HORIZONTAL ? new Vector3(edgeEnd, 0) : new Vector3(0, edgeEnd),
                                    _settings.springPower);

                                _scrollOffset *= 0.5f;
                            }else{
                                // Inside the range the offset decays each call; for example, 10
                                // with dampenScale 0.9 becomes 9, then 8.1, and so on until it
                                // falls under 1 and is zeroed below.
                                _scrollOffset *= _settings.dampenScale;
                            }
                        }
                }

                // Content that cannot scroll never moves; otherwise offsets under one unit stop
                // the motion, and any larger move cancels a pending click.
                if (!CheckEnableDrag()) {
                    _scrollOffset = 0;
                }
                else {
                    int factor = 1;
                    if (Mathf.Abs(_scrollOffset) < 1.0f * factor) {
                        _scrollOffset = 0;
                    }
                    else {
                        IsClickEnable = false;
                    }
                }

                currentPos += _scrollOffset;

                // GameObjectを移動
                Vector3 localPos = transform.localPosition;
                if(_dragArea.ScrollDirection == ScrollDirection.VERTICAL){
                    localPos.y = currentPos;
                }else{
                    localPos.x = currentPos;
                }
                transform.localPosition = localPos;
            }

            UpdateContents();
        }

        /// <summary>
        /// Real cell indices already bound during the current UpdateContents pass, so each real
        /// cell takes at most one virtual index per pass.
        /// </summary>
        private HashSet<int> _processedRealCellList = new HashSet<int>();

        /// <summary>
        /// Maps scrollRate 0..1 onto the edge range, reversed per axis: vertical 0 gives edgeStart,
        /// but horizontal 0 gives edgeEnd. For example, horizontal with edgeStart -800, edgeEnd 0
        /// and rate 0.25 gives -200. With isSpring it animates there instead of jumping.
        /// </summary>
        public void SetDragObjectPosition(float scrollRate, bool isSpring)
        {
            // Content that cannot scroll is forced to rate 0, or 0.5 (the midpoint of the edges)
            // when centerAlignmentIfFit is set.
            if (CheckEnableDrag() == false)
            {
                scrollRate = 0f;
                if (_dragArea.centerAlignmentIfFit)
                {
                    scrollRate = 0.5f;
                }
            }
            // A running spring is stopped first so it does not drag the object back from the new
            // position.
            if (_scrollSpring != null)
            {
                _scrollSpring.enabled = false;
            }
            if (_dragArea.ScrollDirection == ScrollDirection.HORIZONTAL)
            {
                float position = edgeEnd + (edgeStart - edgeEnd) * scrollRate;
                if (isSpring)
                {
                    _scrollSpring = SpringPosition.Begin(gameObject, new Vector3(position, 0f), _settings.springPower);
                }
                else
                {
                    SetLocalPositionX(position);
                }
            }
            else
            {
                float position = edgeStart + (edgeEnd - edgeStart) * scrollRate;
                if (isSpring)
                {
                    _scrollSpring = SpringPosition.Begin(gameObject, new Vector3(0f, position), _settings.springPower);
                }
                else
                {
                    SetLocalPositionY(position);
                }
            }
        }

        public float GetDragObjectPosition()
        {
            if (CheckEnableDrag() == false)
            {
                return 0f;
            }
            if (_dragArea.ScrollDirection == ScrollDirection.HORIZONTAL)
            {
                // Inverse of SetDragObjectPosition per axis. It divides by edgeStart - edgeEnd, so
                // it is only called once CheckEnableDrag has passed.
                return (transform.localPosition.x - edgeEnd) / (edgeStart - edgeEnd);
            }
            else
            {
                return (transform.localPosition.y - edgeStart) / (edgeEnd - edgeStart);
            }
        }

        /// <summary>
        /// For example, edgeStart -300 with edgeEnd 0 passes, while edgeStart 0 with edgeEnd -300
        /// fails, and then UpdateList never moves the object.
        /// </summary>
        public bool CheckEnableDrag()
        {
            return (edgeStart - edgeEnd) <= 0;
        }

        /// <summary>
        /// Binds real cells to consecutive virtual indices from the first cell of the line that
        /// scrollRate selects, then enables scrolling and rebinds by actual visibility; the
        /// transform itself is not moved here.
        /// </summary>
        public void Initialize(float scrollRate)
        {
            if (_scrollSpring != null)
                _scrollSpring.enabled = false;

            int firstLineOffsetIndex = 0;
            int firstLineIndex       = 0;
            int cellCount            = _dragArea.GetCellCount();

            if (scrollRate != 0)
            {
                int allLineCount      = (cellCount + _dragArea.MaxPerLine - 1) / _dragArea.MaxPerLine;
                int maxAddLineCount   = allLineCount - _dragArea.onePageRowCount <= 0 ? 0 : allLineCount - _dragArea.onePageRowCount;
                firstLineIndex       = Mathf.Clamp(Mathf.RoundToInt(maxAddLineCount * scrollRate), 0, maxAddLineCount);
            }

            firstLineOffsetIndex = firstLineIndex * _dragArea.MaxPerLine;

            // Real cells past the last virtual cell get -1, which hides them; starting at 4 with
            // 23 cells, a pool of 20 gets indices 4 to 22 and one -1.
            for (int i=0; i < _cellList.Count; i++)
            {
                if (firstLineOffsetIndex > cellCount - 1)
                {
                    _cellList[i].VirtualIndex = -1;
                }
                else
                {
                    _cellList[i].VirtualIndex = firstLineOffsetIndex;
                    firstLineOffsetIndex += 1;
                }
            }

            scrollEnable = true;

            // ビュー内のセルを作成
            UpdateContents();
        }

        public void ForceUpdateRealCell(int virtualIndex)
        {
            for (int i = 0; i < _cellList.Count; i++)
            {
                if (_cellList[i].VirtualIndex == virtualIndex)
                {
                    _cellList[i].ForceUpdateCell();
                }
            }
        }

        public void ForceUpdateRealCell()
        {
            for(int i = 0; i < _cellList.Count; ++i)
            {
                _cellList[i].ForceUpdateCell();
            }
        }

        /// <summary>
        /// Walks the virtual cells in index order, placing each rect at this object's position plus
        /// its VirtualPosition. Real cells with no visible virtual cell keep their previous index.
        /// </summary>
        public void UpdateContents(){
            _processedRealCellList.Clear();

            int cellCount = _dragArea.GetCellCount();
            Vector2 drgObjOffset = new Vector2(transform.localPosition.x, transform.localPosition.y);
            for(int i = 0; i < cellCount; ++i){
                ListVirtualCellBase vCell = _dragArea.GetVirtualCell(i);
                Rect checkRect = new Rect();
                checkRect.size = vCell.CellSize;
                checkRect.center = drgObjOffset + vCell.VirtualPosition;

                int realCellIndex = vCell.RealCellIndex;

                // The first visible virtual cell that names a real cell wins, and later ones
                // sharing that real cell are skipped.
                if (!_processedRealCellList.Contains(realCellIndex) && _dragArea.ViewRect.Overlaps(checkRect)) {
                    _cellList[realCellIndex].VirtualIndex = vCell.Index;
                    _processedRealCellList.Add(realCellIndex);
                }
            }
        }

        private bool CheckInOfDragArea(Vector2 pos){
            return _dragArea.DragRect.Contains(pos);
        }

        /// <summary>
        /// The cell's slot in the pool is the real index that virtual cells refer to.
        /// </summary>
        public void AddCell(ListRealCellBase cell){
            AddChildWithLocalTransform (cell.gameObject);
            _cellList.Add(cell);
        }

        /// <summary>
        /// Destroys each pooled cell's game object and empties the pool; virtual cells keep their
        /// RealCellIndex values.
        /// </summary>
        public void ListClear(){
            if(_cellList == null){
                return;
            }
            for(int i=0; i < _cellList.Count; ++i){
                UnityEngine.Object.Destroy(_cellList[i].gameObject);
                _cellList[i] = null;
            }

            _cellList.Clear();
        }

        /// <summary>
        /// Reports what UpdateList left in IsClickEnable: true only while the current press has
        /// neither travelled too far nor scrolled the content.
        /// </summary>
        public bool IsClickCurrentFrame(){
            return this.IsClickEnable;
        }

        public System.Collections.Generic.IList<ListVirtualCellBase> GetVirtualCells ()
        {
            return _dragArea.GetCellList ();
        }
    }
}
