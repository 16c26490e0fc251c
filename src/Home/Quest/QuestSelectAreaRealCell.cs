/*
 * List cell prefab for one quest area. Initialize instantiates the prefab and stores the selection
 * callback, Awake routes the base class click to _ClickAction, UpdateCellView binds the current
 * QuestSelectAreaVirtualCell to the container, and a click passes that bound cell and container to
 * the callback.
 */
using System;
using UnityEngine;
using TalsaRa;
using Home.BattleSetting;

namespace Home.Quest
{
	public class QuestSelectAreaRealCell : ListRealCellBase, IQuestRealCellBase, IBattleSettingRealCellBase
	{
		[SerializeField] private UIWidget cell;
		public UIWidget rootCell
		{
			get{ return cell;}
		}
		[SerializeField] private QuestAreaCellContainer container;
		public float alpha
		{
			get{ return cell.alpha;}
			set{ cell.alpha = value;}
		}
		[SerializeField] private UIWidget animationBase;
		public UIWidget animationBaseWidget
		{
			get{ return animationBase;}
		}

		private QuestSelectAreaVirtualCell _virtualArea;
		private Action<QuestSelectAreaVirtualCell, QuestAreaCellContainer> _callback;
		
		private void Start()
		{
			// Sizes the container to match the cell widget.
			container.widget.height = cell.height;
			container.widget.width = cell.width;
		}
		
		private void Awake()
		{
			// Set in Awake so the click handler is in place before Start runs.
			ClickAction = _ClickAction;
		}
		
		public static QuestSelectAreaRealCell Initialize(QuestSelectAreaRealCell prefab, Action<QuestSelectAreaVirtualCell, QuestAreaCellContainer> callback)
		{
			QuestSelectAreaRealCell area = Instantiate (prefab);
			area._callback = callback;
			return area;
		}
		
		protected override void UpdateCellView(ListVirtualCellBase virtualCell)
		{
			// Any other virtual-cell type leaves _virtualArea null, so the view is not updated and
			// clicks do nothing.
			_virtualArea = virtualCell as QuestSelectAreaVirtualCell;
			if(_virtualArea == null)
			{ return; }
			
			container.UpdateView(_virtualArea);
		}

		public void _ClickAction(ListRealCellBase realCell)
		{
			// Nothing happens until both a callback and a bound area exist.
			if(_callback != null && _virtualArea != null)
			{
				_callback(_virtualArea, container);
			}
		}
	}
}
