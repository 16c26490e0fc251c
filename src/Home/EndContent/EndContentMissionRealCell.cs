/*
 * List cell that shows a mission in either a story view or an overview and forwards their clicks,
 * with that mission, to the enclosing map display.
 */
using TalsaRa;
using UnityEngine;

namespace Home.EndContent
{
	public class EndContentMissionRealCell : ListRealCellBase 
	{
		public enum VIEW_TYPE
		{
			OVERVIEW,
			STORYVIEW
		}

		[SerializeField] private EndContentMissionStoryView _storyview;
		[SerializeField] private EndContentMissionOverView _overview;
		[SerializeField] private UIWidget _container;
		private VIEW_TYPE _type;
		private Network.EndContentMissionInfo _missionInfo;

		public UIWidget cellBaseWidget
		{
			get
			{
				return _container;
			}
		}

		public IEndContentMissionCellView currentView
		{
			get
			{
				// currentView and otherView always return opposite views for the current _type.
				return (_type == VIEW_TYPE.OVERVIEW) ? _overview as IEndContentMissionCellView : _storyview as IEndContentMissionCellView;
			}
		}

		public IEndContentMissionCellView otherView
		{
			get
			{
				return (_type == VIEW_TYPE.OVERVIEW) ? _storyview as IEndContentMissionCellView : _overview as IEndContentMissionCellView;
			}
		}

		private EndContentMapDisplay __display;
		private EndContentMapDisplay _display
		{
			get
			{
				// Looked up in parents on first use and cached.
				if(__display == null)
				{
					__display = this.GetComponentInParentSafe<EndContentMapDisplay>();
				}
				return __display;
			}
		}

		void Start()
		{
			_storyview.onClickStory = OnClickStory;
			_overview.onClickMission = OnClickMission;
			_overview.onClickReceive = OnClickReceive;
		}

		protected override void UpdateCellView(ListVirtualCellBase newCellData)
		{
			EndContentMissionVirtualCell ecCellData = newCellData as EndContentMissionVirtualCell;
			// Non-mission data is ignored; STORY missions use the story view, all others the
			// overview, and the unused view is disabled.
			if(ecCellData == null)
			{
				return;
			}

			_missionInfo = ecCellData.ecMission;
			_type = (ecCellData.ecMission.category == GameEnum.EcMissionCategory.STORY) ? VIEW_TYPE.STORYVIEW : VIEW_TYPE.OVERVIEW;
			currentView.Enable(ecCellData.ecMission);
			otherView.Disable();
		}

		private void OnClickMission()
		{
			// Uses the mission from the last UpdateCellView.
			_display.OnClickMission(_missionInfo);
		}

		private void OnClickReceive()
		{
			_display.OnClickReceive(_missionInfo);
		}

		private void OnClickStory()
		{
			_display.OnClickStory(_missionInfo);
		}
	}
}
