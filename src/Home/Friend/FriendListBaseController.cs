/*
 * Runs a recycling friend list for the follow and follower tabs. The owner first hands over data
 * with UpdateFriendListInfo and UpdateLimitCount, since InitRealCell and SetModules return early
 * on a null or empty list. SetDragArea sizes the view from the subclass margins, InitRealCell
 * fills the drag area with a fixed pool of cellCount real cells wired to the click handlers, and
 * SetModules wraps each friend in a virtual cell that the drag area maps onto that pool. ShowList
 * fades the visible cells in with scrolling and interaction switched off until the tween ends, and
 * ResetCell tears everything down with this GameObject.
 */
using TalsaRa;
using TalsaRa.InvokeExtension;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

using Network;

namespace Home.Friend
{
	public abstract class FriendListBaseController : MonoBehaviourExtend, IFriendListController
	{
		#region Resources

	    /// <summary>
	    /// Template cloned once per pooled row by CreateFriendModulePrefab.
	    /// </summary>
	    public FriendListRealCellBase friendModulePrefab;

		#endregion

		#region Serilize

	    [SerializeField]
	    protected ListDragArea _listDragArea;

	    [SerializeField]
	    protected GameObject _noFriendsMessageGO;

		#endregion

		#region variables

		/// <summary>
		/// Holds the caller's list by reference, so later changes by the caller appear here and in
		/// the detail-bar counts.
		/// </summary>
		protected List<IFriendInfo> _friendList;
        protected List<FriendListVirtualCellBase> _cells;
	    protected bool _initializeRealCell = false;

	    /// <summary>
	    /// Single receiver of the detail-bar caption and value; null until
	    /// RegistOnChangeDetailBarTitle is called.
	    /// </summary>
	    protected System.Action<string, string> onChangeDetailBarTxtHandler;

        /// <summary>
        /// Gets false when the appear animation starts and true when it completes.
        /// </summary>
        public event System.Action<bool> OnInteractiveState;

		protected int _limitCount;
		float _beforeTouchedPositionY = 0;

		#endregion

		#region abstract プロパティ

		protected abstract int listTopMargin { get; }

		protected abstract int listBottomMargin { get; }

	    protected abstract int cellCount { get; }

	    public abstract void CheckAndShowNoFriendsMessage();

	    protected abstract string DetailBarTitleLocalize { get; }

	    protected abstract string DetailBarTitleValue { get; }

		#endregion

		#region プロパティ

        private bool _isDragging
        {
            get
            {
                return _listDragArea.DragObject.IsScrollMove && Mathf.Abs(_beforeTouchedPositionY - _listDragArea.DragObject.transform.localPosition.y) > 5.0f;
            }
        }

		public float ScrollPosition
		{
			get
			{
				return _listDragArea.DragObject.GetDragObjectPosition();
			} 
		}
		#endregion

		#region virtual

        /// <summary>
        ///  ListDragArea に 各種Cell を設定
        /// </summary>
        public virtual void SetModules()
        {
            // With no friends, the previous _cells and drag area contents are left untouched.
            if (_friendList == null || _friendList.Count == 0)
            {
                return;
            }

            _cells = new List<FriendListVirtualCellBase>();
            for (int index = 0; index < _friendList.Count; index++)
            {
                // Each virtual cell keeps its position in _friendList, so index 3 holds the fourth
                // friend.
                _cells.Add(new FriendListVirtualCellBase(index, this._friendList[index]));
            }

            // SetVirtualCellList takes a List<ListVirtualCellBase>, and a
            // List<FriendListVirtualCellBase> can't be passed as one because List<T> is invariant,
            // hence the element-by-element copy.
            List<ListVirtualCellBase> copyList = new List<ListVirtualCellBase>();
            foreach (var cell in _cells)
            {
                copyList.Add(cell);
            }
             
            _listDragArea.SetVirtualCellList(copyList);
            _listDragArea.SortUpdate();

			// The scroll bar is optional here and hidden after setup.
			if (_listDragArea.ScrollBar != null)
			{
				ListAreaSizeChanger.SetScrollBarParameter(_listDragArea.ScrollBar);
				_listDragArea.ScrollBar.SetHide();
			}
        }

		#endregion

		#region IFriendListController
	    public GameObject GetInstance()
	    {
	        return this.gameObject;
	    }

        /// <summary>
        /// ListDragArea の表示領域を設定
        /// </summary>
        public virtual void SetDragArea()
	    {
            // The subclasses pass 210 and 340 here.
            ListAreaSizeChanger sizeChanger = new ListAreaSizeChanger(listTopMargin, listBottomMargin);
            sizeChanger.ApplyTo(_listDragArea);
        }

        /// <summary>
        /// ハンドラの登録　および　CellのInstantiate
        /// </summary>
        public void InitRealCell(System.Action<ListRealCellBase> clickHandler, System.Action<UserCardInfo> longPressThumbHandler)
        {
            // Clearing comes before the empty check, so an empty list leaves the drag area with no
            // cells at all.
            _listDragArea.ListClear();

            if (_friendList == null || _friendList.Count <= 0)
            {
                return;
            }

            // Only cellCount rows are built, however many friends exist; the rows are refilled
            // from virtual cells through UpdateCellView.
            for (int i = 0; i < cellCount; ++i)
            {
                FriendListRealCellBase friendMod = CreateFriendModulePrefab();
                friendMod.RegisterClickHandler(clickHandler);
                friendMod.RegisterLongPressThumbHandler(longPressThumbHandler);
                _listDragArea.CellAdd(friendMod);
            }
        }
       
        public FriendListRealCellBase CreateFriendModulePrefab()
        {
            return Instantiate(this.friendModulePrefab);
        }

        public void UpdateFriendListInfo(List<IFriendInfo> friendInfoList)
		{
			// Stores the reference, not a copy.
			_friendList = friendInfoList;
		}

		public void UpdateLimitCount(int count)
		{
			_limitCount = count;
		}

		public void ResetScroll()
		{
            _listDragArea.SetInitialize();
		}

		public void SetScroll(float position)
		{
			_listDragArea.SetInitialize(position);
		}

		public void ResetCell()
		{
			//全てのCellを破棄する
			_cells = new List<FriendListVirtualCellBase>();
            _listDragArea.ListClear();
			// Destroys this controller's own GameObject too, so the controller must not be used
			// after this call.
			GameObject.Destroy(this.gameObject);
		}
		public void HideList()
		{
			_listDragArea.ListHide();
            _listDragArea.ScrollBar.SetHide();
		}

		public YieldInstruction ShowList()
		{
			_listDragArea.ListShow();
            _listDragArea.ScrollBar.SetShow();
			// The returned wait instruction lets a coroutine yield until the fade-in has finished.
			return AppearListAnimation();
		}
        
        public void ChangeDetailBarTitle()
        {
            // Registration replaces the handler, so only the most recent one gets the texts.
            if(onChangeDetailBarTxtHandler != null)
            {
                onChangeDetailBarTxtHandler(DetailBarTitleLocalize, DetailBarTitleValue);
            }
        }

        public void RegistOnChangeDetailBarTitle(System.Action<string, string> onChangeDetailBarTitleAction)
        {
            onChangeDetailBarTxtHandler = onChangeDetailBarTitleAction;
        }

        public void CheckLeaderCardRect()
        {
            Debug.Log("listDragArea.DragRect : " + _listDragArea.DragRect);
        }

        public IFriendInfo GetFriendInfoByIndex(int index)
        {
            // No bounds check: index must lie in 0..Count-1 of the stored list, or List throws
            // ArgumentOutOfRangeException.
            return _friendList[index];
        }

        public YieldInstruction AppearListAnimation()
	    {
            // Every pooled row is activated at full alpha, then only the rows in view are tweened.
            ActiveList(true);
            ActiveListScroll(false);
            
            // Scrolling and the interactive listeners stay off until OnComplete switches both back
            // on.
            OnInteractiveState.InvokeSafe(false);

			var anim = DalnomexCommonAnimation.CommonTransition.FadeSlideIn(_GetWidgetList(), false);
	        anim.OnComplete(() =>
			{
				ActiveListScroll(true);

                OnInteractiveState.InvokeSafe(true);
			});
            anim.Play();

	        return anim.WaitForCompletion();
	    }

		//表示/非表示
		public void ActiveList(bool active)
		{
	        // Covers every pooled row, not just those in view, so hidden rows are switched too.
	        var widgetList = _GetWidgetList(true);
	        widgetList.ForEach(w =>
	        {
	            w.gameObject.SetActive(active);
                w.alpha = active ? 1.0f : 0.0f;
	        });
		}

		public void ActiveListScroll(bool active)
		{
			_listDragArea.ScrollEnable = active;
		}

	    public List<UIWidget> _GetWidgetList(bool allWidget = false)
	    {
	        List<UIWidget> widgetList = new List<UIWidget>();

            // allWidget picks every pooled real cell; otherwise the in-view cells, grouped in
            // nested lists, are flattened. Cells that are not FriendListRealCellBase are skipped,
            // and each kept cell contributes its container widget.
            if (allWidget)
            {
                var list = _listDragArea.DragObject.GetRealCellsAll();
                foreach (var item in list)
                {
                    FriendListRealCellBase friendCell = item as FriendListRealCellBase;
                    if (friendCell != null)
                    {
                        widgetList.Add(friendCell.CellBase);
                    }
                }
            }
            else
            {
                var inViewListAll = _listDragArea.DragObject.GetRealCellsInView();
                foreach (var inViewList in inViewListAll)
                {
                    foreach (var item in inViewList)
                    {
                        FriendListRealCellBase friendCell = item as FriendListRealCellBase;
                        if (friendCell != null)
                        {
                            widgetList.Add(friendCell.CellBase);
                        }
                    }
                }
            }

	        return widgetList;
	    }

	    public void ActiveNoFriendMessage(bool active)
	    {
	        _noFriendsMessageGO.SetActive(active);
	    }
		#endregion
	}
}
