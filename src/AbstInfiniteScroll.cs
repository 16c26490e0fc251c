/*
 * Keeps a fixed ring of NGUI cells looping endlessly over a larger list of elements. CreateCells
 * builds the center cell, _rightCellCount cells after it and _leftCellCount cells mirrored from
 * the list's end. While a drag or tween runs, Update measures how many cells the panel has passed,
 * and _ChangeCenter/_SetSideBanner move an end cell to the other end, give it the next element
 * index and shift the view back so nothing jumps. Subscribers refill content through onMoveEndCell
 * and learn the centered element through onChangeCenter. Auto scroll waits for an idle period,
 * then tweens so the same recycling path runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using DG.Tweening;

/// <summary>
/// 無限スクロール管理クラス
/// </summary>
/// 
/// オブジェクトの配置位置は、
/// 左方向に進むほど若いインデックスを持つオブジェクトが配置される
/// 右方向に進むほど大きいインデックスを持つオブジェクトが配置される
/// 
[RequireComponent(typeof(UIPanel))]
[RequireComponent(typeof(UIGrid))]
[RequireComponent(typeof(UIScrollView))]
[RequireComponent(typeof(UICenterOnChild))]
public abstract class AbstInfiniteScroll<T> : MonoBehaviourExtend where T : Component
{
    /// <summary>
    /// Seconds each tween takes; auto scroll only runs when _autoScrollTime is larger than this.
    /// </summary>
    [SerializeField]
    float _autoScrollTransitionTime = 0.5f;

    /// <summary>
    /// Cells placed left of the center cell, filled with the last element indices in order.
    /// </summary>
    [SerializeField]
    int _leftCellCount;

    /// <summary>
    /// Cells placed right of the center cell, filled with indices 1 upward.
    /// </summary>
    [SerializeField]
    int _rightCellCount;

    /// <summary>
    /// Idle seconds before each auto-scroll step; any user scroll restarts the count.
    /// </summary>
    [SerializeField]
    float _autoScrollTime;

    public OnScrollNotification onChangeCenter;
    public OnScrollNotification onMoveEndCell;
    public Action onDragStarted;
    public Action onDragFinished;
    public Action onCenterOnChildFinished;

    /// <summary>
    /// Keyed by transform because child order keeps rotating; grid children are looked up here to
    /// find the element a cell shows.
    /// </summary>
    Dictionary<Transform, ScrollCellParam> _cells = new Dictionary<Transform, ScrollCellParam>();

    UIScrollView _scrollView;
    UIPanel _panel;
    UIGrid _grid;
    UICenterOnChild _centerOnChild;

    protected abstract float cellSize { get; }

    /// <summary>
    /// Set by drag start or a tween and cleared when centering finishes; Update only recycles while
    /// it is set, and MoveCenterCellOnce refuses to start while it is set.
    /// </summary>
    bool _isScrolling;
    float _currentTime;

    int _elementCount;
    /// <summary>
    /// Moved by each center change and wrapped over the cell count; notifications read the child at
    /// slot _leftCellCount instead.
    /// </summary>
    int _centerCellIndex;

    bool _isAutoScrolling;

    public int CellCount { get { return _cells.Count; } }

    /// <summary>
    /// The index is rewritten whenever the cell is recycled.
    /// </summary>
    public class ScrollCellParam {
        public ScrollCellParam(int index, T component)
        {
            this.index = index;
            this.component = component;
        }

        public int index;
        public T component;
    }

    public delegate void OnScrollNotification(ScrollCellParam cell);

    /// <summary>
    /// The grid, panel, scroll view and centering component share this GameObject, so cells
    /// parented to the scroll view's transform are the grid children that get reordered.
    /// </summary>
    void Awake() {
        _scrollView = GetComponent<UIScrollView>();
        _panel = GetComponent<UIPanel>();
        _grid = GetComponent<UIGrid>();
        _centerOnChild = GetComponent<UICenterOnChild>();

        _SetupScroll();
    }

    void _SetupScroll() {
        _scrollView.ResetPosition();

        _scrollView.onDragStarted = _OnDragStarted;

        if (_centerOnChild != null)
            _centerOnChild.onFinished = _OnCenterOnChildFinished;
    }

    /// <summary>
    /// A drag takes over from any running tween by killing tweens on the scroll transform.
    /// </summary>
    void _OnDragStarted() {
        _isScrolling = true;        
        //アニメーションをキルする
        _scrollView.transform.DOKill();
        if (onDragStarted != null)
            onDragStarted();
    }

    void _OnDragFinished() {
        if (onDragFinished != null)
            onDragFinished();
    }

    /// <summary>
    /// Movement has settled, so recycling stops until the next drag or tween.
    /// </summary>
    void _OnCenterOnChildFinished()
    {
        _isScrolling = false;
        if (onCenterOnChildFinished != null)
        {
            onCenterOnChildFinished();
        }
    }

    /// <summary>
    /// Disabling destroys all cells; CreateCells must run again before anything shows.
    /// </summary>
    void OnDisable() {
        Reset();
    }

    //　NOTE : 基本不要なはずだが、何かあった時のためにRestParamsとは別途公開にしておく
    //　再生成もずっとできるし（１回呼び出したら、次はCreateCellsを呼ばなければならない、とかではない）
    //　将来的に細かいリセット処理が必要になったら切り分ける
    public void Reset() {
        ClearCells();
        RestParams();
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, but the dictionary is emptied at once.
    /// </summary>
    public void ClearCells() {
        if (_cells.Count > 0) {
            foreach (var c in _cells.Values) {
                Destroy(c.component.gameObject);
            }
            _cells.Clear();
        }
    }

    /// <summary>
    /// Leaves cells and element count in place; only the tween and the scrolling flags are cleared.
    /// </summary>
    public void RestParams() {
        // アニメーション停止
        if (DOTween.IsTweening(_scrollView.transform))
            _scrollView.transform.DOKill();

        _isAutoScrolling = false;
        _isScrolling = false;        
    }

    // cellプレハブの列挙順(左）から【古い】インデックスの若い順
    public void CreateCells(int elementCount, T cellPrefab, OnScrollNotification createEnd = null)
    {
        // 要素が０なら、新規作成も動作もしない。
        if (elementCount == 0) {
            return;
        }

        _elementCount = elementCount;

        if (_cells.Count > 0)
        {
            foreach (var c in _cells.Values)
            {
                Destroy(c.component.gameObject);
            }
            _cells.Clear();
        }

        // Example with 5 elements, one right and two left cells: the first loop gives [0,1], the
        // second creates 4 then 3, each moved to the front, giving [3,4,0,1] with index 0 at child
        // slot 2.
        if (elementCount > 1)
        {
            // どの要素の上に置かれても移動し切れるように、
            // より右にいるオブジェクトを生成する
            // 右にいるオブジェクトは右から順に生成される
            for (int i = 0; i < 1 + _rightCellCount; i++)
            {
                _CreateCell(i, cellPrefab, createEnd);
            }

            // ミラーリングして先頭に置く
            // 左にいるオブジェクトは末尾から順に生成される
            for (int i = 0; i < _leftCellCount; i++)
            {
                var o = _CreateCell(elementCount - 1 - i, cellPrefab, createEnd);

                // 逆順に来るので先頭に置くと正順になる
                o.transform.SetAsFirstSibling();
            }

            _centerCellIndex = _leftCellCount;
        }
        else
        {
            // One element gets one cell and no looping; the scroll view is disabled below.
            _CreateCell(0, cellPrefab, createEnd);

            _centerCellIndex = 0;
        }

        _grid.Reposition();
        _scrollView.ResetPosition();

        _scrollView.enabled = (elementCount > 1); // 無限スクロールの条件が満たせないときは無効

        _currentTime = 0;
    }

    /// <summary>
    /// createEnd sees the new cell before it is registered in _cells, so it can fill content from
    /// the param but not look the cell up by transform.
    /// </summary>
    T _CreateCell(int index, T cellPrefab, OnScrollNotification createEnd) {
        var obj = Instantiate(cellPrefab);
        obj.transform.SetParent(_scrollView.transform, false);
        var param = new ScrollCellParam(index, obj);

        if (createEnd != null) {
            createEnd(param);
        }

        _cells.Add(obj.transform, param); // Awakeに依存しないようにここでAddする

        return obj;
    }

    public virtual void Update()
    {
        // スクロール中の要素を更新する
        if (_isScrolling && _grid.transform.childCount > 1)
        {
            // スクロールで要素が移動した
            // GridView的に下に移動する = CenterBean的には左に行く
            int nextDir = (int)Mathf.Round((_panel.clipOffset.x + _panel.clipRange.x) / cellSize);
            if (nextDir != 0)
            {
                _ChangeCenter(nextDir);
            }
        }

    }

    /// <summary>
    /// Rotates the ring count times so onMoveEndCell re-applies content to each recycled cell; the
    /// scroll view is enabled for the pass, reset to its start and then given back its earlier
    /// enabled state.
    /// </summary>
    protected void UpdateBannerImage(int count) {

        var enable = _scrollView.enabled;

        // 有効にして配置してもとの状態に戻す。
        _scrollView.enabled = true;
        for (int i = 0; i < count; i++)
        {
            _SetSideBanner(i);
        }
        _scrollView.ResetPosition();
        _scrollView.enabled = enable;
    }

    protected void ScrollSetEnable(bool enable) {
        // Looping needs at least two elements, so enabling is ignored for zero or one.
        _scrollView.enabled = (enable && _elementCount > 1);
    }

    /// <summary>
    /// Wraps to the opposite end rather than by modulo.
    /// </summary>
    void _ChangeCenter(int dir)
    {
        _centerCellIndex += dir;
        if (_centerCellIndex < 0)
        {
            _centerCellIndex = _cells.Count - 1;
        }
        if (_centerCellIndex >= _cells.Count)
        {
            _centerCellIndex = 0;
        }

        _SetSideBanner(dir);

        // 中央に来たら外部通知する
        if (onChangeCenter != null) {
            // After the rotation the child at slot _leftCellCount sits in the center.
            var t = _grid.transform.GetChild(_leftCellCount);
            onChangeCenter(_cells[t]);
        }
    }

    /// <summary>
    /// Negative dir moves the rightmost cell to the front with the index before the old leftmost;
    /// zero or positive moves the leftmost to the end with the index after the old rightmost.
    /// Example with 5 elements and [3,4,0,1]: dir 1 gives [4,0,1,2], dir -1 gives [2,3,4,0].
    /// </summary>
    void _SetSideBanner(int dir)
    {
        var nextLeft = _grid.transform.GetChild(0);
        var nextRight = _grid.transform.GetChild(_grid.transform.childCount - 1);

        // 表示内容変更
        ScrollCellParam cell;
        if (dir < 0) {
            ( nextRight ).transform.SetAsFirstSibling();

            var li = _cells[nextLeft].index - 1;
            if (li < 0)
            {
                li = _elementCount - 1;
            }
            cell = _cells[nextRight];
            cell.index = li;
        } else {
            ( nextLeft ).transform.SetAsLastSibling();

            var ri = _cells[nextRight].index + 1;
            if (ri >= _elementCount)
            {
                ri = 0;
            }
            cell = _cells[nextLeft];
            cell.index = ri;
        }

        // Shifts the content by the distance the reorder removed, so visible cells stay put on
        // screen.
        _scrollView.MoveRelative(new Vector3(cellSize * dir, 0f, 0f));

        _grid.Reposition();
        //　アニメーションをキルする
        if (DOTween.IsTweening(_scrollView.transform))
        {
            // A running tween is cancelled and the view recentered on the new layout.
            _scrollView.transform.DOKill();
            _centerOnChild.Recenter(); // 位置リセット
        }

        if (onMoveEndCell != null)
        {
            onMoveEndCell(cell);
        }
    }

    /// <summary>
    /// The flag keeps only one auto-scroll loop running.
    /// </summary>
    public void StartAutoScroll() {
        if (_isAutoScrolling) { 
            return;
        }

        StartCoroutine(_StartAutoScroll());
    }

    IEnumerator _StartAutoScroll() {
        // No auto scroll for fewer than two elements or when the wait is not longer than the
        // tween.
        if (_elementCount < 2 || _autoScrollTime <= _autoScrollTransitionTime)
        {
            //　要素数が１以下であれば、自動でスクロールさせる必要がない
            _isAutoScrolling = false;
            yield break;
        }
        else
        {
            _isAutoScrolling = true;
        }
        _currentTime = 0.0f;

        while (_currentTime < _autoScrollTime) 
        {
            _currentTime += Time.deltaTime;
            if (_isScrolling) {
                _currentTime = 0f;
            }
            yield return 0;
        }

        // したあと右
        StartForceScroll();

        // Starts a fresh wait; _isAutoScrolling stays true throughout.
        StartCoroutine(_StartAutoScroll());
    }

    /// <summary>
    /// Example: cellSize 200, start x 0: the target is -100 + 10 = -90, or 110 when reversed.
    /// Setting _isScrolling lets Update recycle cells as the view moves; drags and RestParams can
    /// kill the tween through its target.
    /// </summary>
    public void StartForceScroll(bool reverse = false)
    {
        var seq = DOTween.Sequence();
        var curScrollY = _scrollView.transform.localPosition.x;
        seq.Append(DOTween.To(()=> curScrollY, (v) => _scrollView.MoveRelative(new Vector3(v-curScrollY, 0f, 0f)), (reverse ? -1f : 1f) * (- cellSize/2.0f)+ curScrollY + 10.0f, _autoScrollTransitionTime)
            .SetEase(Ease.Linear));
        seq.SetTarget(_scrollView.transform);
        seq.Play();
        _isScrolling = true;
    }

    /// <summary>
    /// Moves 0.6 of a cell, positive when moveLeft: 120 units for cellSize 200. The setter tracks
    /// the last value so each step moves only by its increment.
    /// </summary>
    public void MoveCenterCellOnce(bool moveLeft = true) {
        if (_isScrolling) {
            return;
        }
        _isScrolling = true;

        var seq = DOTween.Sequence();
        var curScrollY = _scrollView.transform.localPosition.x;
        var next = moveLeft ? cellSize*0.6f+curScrollY : -cellSize*0.6f + curScrollY;
        seq.Append(DOTween.To(()=> curScrollY, (v) => { _scrollView.MoveRelative(new Vector3(v - curScrollY, 0f, 0f)); curScrollY = v; }, next, _autoScrollTransitionTime)
            .SetEase(Ease.Linear));
        seq.SetTarget(_scrollView.transform);
        seq.Play();
    }
}
