/*
 * Fits the drag area between two border objects, fills it with a fixed pool of reusable real
 * cells, and on each UpdateView hands the drag area a new virtual cell list. UpdateView also
 * refreshes the stock and sort labels and plays a fade-slide-in. During the fade-in, scrolling is
 * locked and IsPlayAnim is set. The list screen ignores order button presses while IsPlayAnim is
 * set, and it calls SetCellClickAction, then InitView, then UpdateView for later refreshes.
 */
using System;
using System.Collections.Generic;
using TalsaRa;
using DG.Tweening;
using static DalnomexCommonAnimation;
using UnityEngine;

namespace Home
{
	/// <summary>
	/// Scrolling ability list with a stock label, sort and order buttons, and an empty notice.
	/// </summary>
	public class AbilityListViewBase : MonoBehaviourExtend
	{
		public ListDragArea AbilityListDragArea
		{
			get
			{
				return this._listDragArea;
			}
		}

		/// <summary>
		/// Only UpdateView changes this: it is set when a non-empty list starts its fade-in and
		/// cleared in the sequence's final callback. An empty list leaves it untouched.
		/// </summary>
		public bool IsPlayAnim { get; private set; }

		/// <summary>
		/// Number of reusable real cells created. Subclasses may change it.
		/// </summary>
		protected virtual int MaxCellNum()
		{
			return 24;
		}

		public void SetActive(bool active)
		{
			base.gameObject.SetActive(active);
		}

		public void SetActiveDragArea(bool active)
		{
			// This toggles the whole drag area object, so a hidden list also stops taking drags.
			this.AbilityListDragArea.gameObject.SetActive(active);
		}

		public void ShowNothingNoti()
		{
			this._nothingNoti.SetActive(true);
			// The label shows zero against the stock maximum. The drag area is not hidden here, so
			// callers hide it themselves, as UpdateCells does.
			this._stockLabel.text = Localize.Get("ability.stock", new object[]
			{
				0,
				GameDefine.ABILITY_STOCK_MAX
			});
		}

		public void HideNothingNoti()
		{
			this._nothingNoti.SetActive(false);
		}

		public void InitView(List<ListVirtualCellBase> inputCells, AbilitySortParameter sortParam)
		{
			Vector2 screenHalfSize = ScreenManager.ScreenHalfSize;
			// Margins come from the border objects' positions relative to half the screen height,
			// so the list fits between them at any resolution.
			float marginUp = screenHalfSize.y - this._listTopBorder.transform.localPosition.y;
			// For example, with a screen half height of 640, a top border at y 500 and a bottom
			// border at y -500, marginUp is 140 and marginDown is 640 - 500 + 10 = 150. The extra
			// 10 leaves a small gap above the bottom border.
			float marginDown = ScreenManager.ScreenHalfSize.y + this._listBottomBorder.transform.localPosition.y + 10f;
			ListAreaSizeChanger listAreaSizeChanger = new ListAreaSizeChanger(marginUp, marginDown, 0f, 0f);
			listAreaSizeChanger.ApplyTo(this._listDragArea);
			// The pool is cleared and rebuilt on every InitView call, so calling it twice discards
			// the first set of real cells.
			this.InitRealCell();
			this.UpdateView(inputCells, sortParam, true);
		}

		public void UpdateView(List<ListVirtualCellBase> inputCells, AbilitySortParameter sortParam, bool scrollEnabled = true)
		{
			this.SetSortButtonView(sortParam.sortType);
			// The count is the number of cells passed in, after filtering and deleted cells are
			// dropped. For example, 12 kept cells show 12 against the maximum.
			this._stockLabel.text = Localize.Get("ability.stock", new object[]
			{
				(inputCells != null) ? inputCells.Count : 0,
				GameDefine.ABILITY_STOCK_MAX
			});
			if (inputCells == null || inputCells.Count == 0)
			{
				this._nothingNoti.SetActive(true);
				this.SetActiveDragArea(false);
			}
			else
			{
				this._nothingNoti.SetActive(false);
				// Scrolling back to the top before loading the new list makes the fade-in run on
				// the first rows.
				this._listDragArea.SetDragObjectPosition(0f, false);
				this.SetList(inputCells);
				// Scrolling and the order button are locked until the fade-slide-in sequence
				// finishes.
				this._listDragArea.ScrollEnable = false;
				this.IsPlayAnim = true;
				// Only the widgets of cells now in view are animated. That is why this runs after
				// SetList has placed the new cells.
				Sequence sequence = CommonTransition.FadeSlideIn(this.GetCellWidgetList(), false);
				sequence.AppendCallback(delegate
				{
					// This restores the caller's flag, so UpdateView with false leaves scrolling
					// off after the animation. The sell and reset refreshes rely on this while
					// their result window is open.
					this._listDragArea.ScrollEnable = scrollEnabled;
					this.IsPlayAnim = false;
				});
				sequence.Play<Sequence>();
			}
		}

		/// <summary>
		/// Must be called before InitView, because the real cells take the callback when they are
		/// created.
		/// </summary>
		public void SetCellClickAction(Action<AbilityListVirtualCell> action)
		{
			this._onClick = action;
		}

		private void InitRealCell()
		{
			this._listDragArea.ListClear();
			for (int i = 0; i < this.MaxCellNum(); i++)
			{
				AbilityListRealCell cell = AbilityListRealCell.Initialize(this._abilityListPrefab, this._onClick);
				this._listDragArea.CellAdd(cell);
			}
		}

		private void SetList(List<ListVirtualCellBase> inputCells)
		{
			// A fixed row height of 160 is given to the drag area before it lays out the virtual
			// cells.
			this._listDragArea.CellHeight = 160f;
			this._listDragArea.SetVirtualCellList(inputCells);
			this._listDragArea.SortUpdate();
			this._listDragArea.SetInitialize();
			// This runs on every SetList call, so edgeStart moves up by another 20 each time the
			// list is refreshed.
			this._listDragObject.edgeStart -= 20f;
			this._listDragObject.Initialize(0f);
			this._listDragObject.SetDragObjectPosition(0f, false);
		}

		public void SetOrderButton(Action action)
		{
			this._orderButton.onClick = action;
		}

		public void SetSortButton(Action action)
		{
			this._sortButton.onClick = action;
		}

		public void SetOrderButtonView(AbilitySortParameter.SortOrder order)
		{
			// Only ASC points the arrow at -90 degrees. Every other order value counts as
			// descending and rotates it to 90.
			if (order == AbilitySortParameter.SortOrder.ASC)
			{
				this._orderArrowSprite.transform.localRotation = Quaternion.Euler(0f, 0f, -90f);
				this._orderLavel.text = Localize.Get("ability.order", new object[]
				{
					Localize.Get("ability.order.ascending")
				});
			}
			else
			{
				this._orderArrowSprite.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
				this._orderLavel.text = Localize.Get("ability.order", new object[]
				{
					Localize.Get("ability.order.descending")
				});
			}
		}

		public void SetSortButtonView(AbilitySortParameter.SortType sortType)
		{
			this._sortLabel.text = Localize.Get(GameEnumExtend.GetLocalizeBase(sortType));
		}

		/// <summary>
		/// Collects the widgets of the cells now in view, which the fade-in animates.
		/// </summary>
		private List<UIWidget> GetCellWidgetList()
		{
			List<UIWidget> list = new List<UIWidget>();
			// Cells in view come grouped in nested lists. They are flattened here, and any cell
			// that is not an AbilityListRealCell is skipped.
			List<List<ListRealCellBase>> realCellsInView = this._listDragObject.GetRealCellsInView();
			using (List<List<ListRealCellBase>>.Enumerator enumerator = realCellsInView.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					List<ListRealCellBase> current = enumerator.Current;
					using (List<ListRealCellBase>.Enumerator enumerator2 = current.GetEnumerator())
					{
						while (enumerator2.MoveNext())
						{
							ListRealCellBase listRealCellBase = enumerator2.Current;
							AbilityListRealCell abilityListRealCell = listRealCellBase as AbilityListRealCell;
							if (abilityListRealCell != null)
							{
								list.Add(abilityListRealCell.BaseWidget);
							}
						}
					}
				}
			}
			return list;
		}

		[SerializeField]
		private ListDragArea _listDragArea;

		[SerializeField]
		private ListDragObject _listDragObject;

		[SerializeField]
		private AbilityListRealCell _abilityListPrefab;

		[SerializeField]
		private UILabel _stockLabel;

		[SerializeField]
		private DalnomexButtonBase _orderButton;

		[SerializeField]
		private UISprite _orderArrowSprite;

		[SerializeField]
		private UILabel _orderLavel;

		[SerializeField]
		private DalnomexButtonBase _sortButton;

		[SerializeField]
		private UILabel _sortLabel;

		[SerializeField]
		private GameObject _nothingNoti;

		[SerializeField]
		private GameObject _listBottomBorder;

		[SerializeField]
		private GameObject _listTopBorder;

		/// <summary>
		/// This is held until InitRealCell passes it to each pooled cell.
		/// </summary>
		private Action<AbilityListVirtualCell> _onClick;
	}
}
