/*
 * A pooled view object that shows whichever virtual cell its VirtualIndex names. Setting that
 * index looks up the virtual cell in the drag area, moves to its position and calls UpdateCellView
 * so subclasses can redraw, while -1 hides it. Press, release, click and long press share flags,
 * so a long press or a move of five units drops the later click.
 */
using System;
using UnityEngine;

namespace TalsaRa
{
    public class ListRealCellBase : MonoBehaviourExtend
    {
        public Vector2 CellSize { get; private set; }
        private int _virtualIndex;
        /// <summary>
        /// Any index other than -1 leaves the object active, even if unchanged. On a change it is
        /// deactivated, moved and redrawn, then reactivated. If the drag area has no virtual cell
        /// for the index, the index is still stored, but position and view stay as they were.
        /// </summary>
        public int VirtualIndex{
            get{ return _virtualIndex;}
            set{
                if(value != -1){
                    if(_virtualIndex != value) {
                        _virtualIndex = value;
                        ListVirtualCellBase newCellData = _dragArea.GetVirtualCell(value);
                        if (newCellData != null) {
                            gameObject.SetActive(false);
                            transform.localPosition = newCellData.VirtualPosition;
                            _UpdateCellView(newCellData);
                        }
                    }
                    gameObject.SetActive(true);
                }else{
                    _virtualIndex = value;
                    gameObject.SetActive(false);
                }
            }
        }

        protected ListDragArea _dragArea;

        private bool _isClickOk = false;
        private bool _isLongPress = false;

        public Action<ListRealCellBase> ClickAction { get; set; }
        public Action<ListRealCellBase> LongPressAction { get; set; }
        public Action<ListRealCellBase> PressAction { get; set; }
        public Action<ListRealCellBase> ReleaseAction { get; set; }

        private float _pressStartTime = 0.0f;
        private Vector3 _pressStartPos = Vector3.zero;
        public const float LONG_PRESS_TIME = 0.4f;
        public const float LONG_PRESS_DELTA_LENGTH = 5.0f; 

        /// <summary>
        /// CellSize is taken from the virtual cell before the subclass hook, so it matches the data
        /// being shown.
        /// </summary>
        private void _UpdateCellView(ListVirtualCellBase newCellData){
            CellSize = newCellData.CellSize;
            UpdateCellView(newCellData);
        }

        /// <summary>
        /// サブクラスで実装して、VirtualIndexに応じたビューのデータを更新する処理を書く
        /// </summary>
        protected virtual void UpdateCellView(ListVirtualCellBase newCellData)
        {
            Debug.Log("Update Cell View");
        }

        /// <summary>
        /// Redraws for the current index without moving; does nothing when the drag area returns no
        /// virtual cell.
        /// </summary>
        public void ForceUpdateCell()
        {
            ListVirtualCellBase newCellData = _dragArea.GetVirtualCell(_virtualIndex);
            if (newCellData == null) {
                return;
            }
            _UpdateCellView(newCellData);
        }

        public void Initialize(ListDragArea dragArea){
            _dragArea = dragArea;
            // -1 marks the cell unbound, so the first real index assigned counts as a change and
            // triggers a full layout.
            _virtualIndex = -1;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// ClickAction fires only if movement or a long press has not cancelled the press and the
        /// drag area, when set, confirms a click; the flag resets either way, so one press yields
        /// at most one click.
        /// </summary>
        private void OnClick(){
            if( this._isClickOk ) {

                if( _dragArea != null) {
                    if( _dragArea.IsClick() == false ) {
                        return;
                    }
                }

                Debug.Log("ClickCell:" + this._virtualIndex);

                if( this.ClickAction != null ) {
                    this.ClickAction(this);
                }
            }
            this._isClickOk = false;
        }
        /// <summary>
        /// A press records the mouse position and time that Update measures long presses from; a
        /// release ends long-press tracking.
        /// </summary>
        public void OnPress(bool isPress){
            if(isPress){
                this._isClickOk = true;
                this._isLongPress = true;

                this._pressStartPos = Input.mousePosition;
                _pressStartTime = Time.time;

                if( this.PressAction != null ) {
                    this.PressAction(this);
                }
            }else{
                this._isLongPress = false;
                _pressStartTime = -1;
                if(this.ReleaseAction != null){
                    this.ReleaseAction(this);
                }
            }
        }

        private void Update() {
            if( this._virtualIndex >= 0 ) {
                OnUpdate();
            }
            
            // While held within 5 units of the start, LongPressAction fires once after 0.4 seconds
            // and both flags clear, dropping the click; moving 5 or more cancels the click and the
            // long press for the rest of that press.
            if(_isLongPress) {
                int factor = 1;
                if(_isClickOk && Vector3.Distance(_pressStartPos, Input.mousePosition) < LONG_PRESS_DELTA_LENGTH * factor) {
                    if( Time.time - _pressStartTime > ListRealCellBase.LONG_PRESS_TIME ) {
                        if(this.LongPressAction != null) {
                            this.LongPressAction(this);
                        }
                        _isClickOk = false;
                        _isLongPress = false;
                    }
                } else {
                    this._isClickOk = false;
                }
            }
        }

        protected virtual void OnUpdate() {

        }

        protected ListVirtualCellBase GetVirtualCell() {
            if (_dragArea != null) {
                return _dragArea.GetVirtualCell(this.VirtualIndex);
            }
            return null;
        }

        /// <summary>
        /// Reuses or adds a BoxCollider, set as a trigger, covering the given center and size.
        /// </summary>
        protected void SetCellArea(Vector3 center, Vector3 size) {
            var collider = GetComponent<BoxCollider>();
            if( collider == null ) {
                collider = gameObject.AddComponent<BoxCollider>();
            }
            collider.isTrigger = true;
            collider.center = center;
            collider.size = size;
        }
    }
}
