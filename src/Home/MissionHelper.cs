/*
 * Queues completed missions and shows each one in turn as a banner that fades and slides in,
 * holds, then fades and slides out. It also reports a mission to the server before opening its web
 * page. Missions join the queue through UpdateCheckedMission, from a server check response, or
 * through RegisterCompleteNotification. ShowCompleteNotification takes a snapshot of the queue,
 * clears it and hands the snapshot to a coroutine. The showing flag makes a later batch wait until
 * an earlier one finishes. Start must run first, because it records the container's resting
 * position and hides the container.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using static DalnomexCommonAnimation;
using UnityEngine;
using Dalnomex.Api;
using TalsaRa;
using Network;

namespace Home
{
	public class MissionHelper : MonoBehaviourExtend
	{
		[SerializeField] private UILabel                                missionNameText;
		[SerializeField] private UILabel                                missionClearTitle;
		[SerializeField] private UISprite                               missionClearIcon;
		[SerializeField] private UIWidget                               container;
		private                  HomeSceneManager                       homeSceneManager;
		/// <summary>
		/// Resting position recorded in Start; each banner is put back here before it slides in,
		/// because the slide transitions move the container.
		/// </summary>
		private                  Vector3                                basePosition            = Vector3.zero;
		/// <summary>
		/// True while a batch is playing; any new batch coroutine waits until it is false, so
		/// banners never overlap.
		/// </summary>
		private                  bool                                   showing                 = false;
		private readonly         float                                  SHOW_TEROP_DURATION     = 4f;
		private                  List<MissionInfo>                      registerdCompleteMissions = new List<MissionInfo>();

		void Start()
		{
			homeSceneManager = GetComponentInParent<HomeSceneManager>();
			if( homeSceneManager == null )
			{
				Destroy( gameObject );
			}
			basePosition = container.transform.localPosition;
			container.alpha = 0;
		}

		public void UpdateCheckedMission( MissionCheckResponseDto dto, bool show = false )
		{
			if( dto == null || dto.list == null )
			{
				return;
			}
			foreach( var mission in dto.list )
			{
				// Each mission id is looked up in master data; the entries wait in the queue until
				// show is true here or ShowCompleteNotification is called later.
				registerdCompleteMissions.Add(DalnomexDataManager.GetMaster().GetMissionInfo(mission.mission_id));
			}
			if( show )
			{
				ShowCompleteNotification();
			}
		}

		public void RegisterCompleteNotification(MissionInfo mission)
		{
			registerdCompleteMissions.Add(mission);
		}

		public void ShowCompleteNotification()
		{
			if( registerdCompleteMissions == null || registerdCompleteMissions.Count == 0 )
			{
				return;
			}
			// Copying and then clearing means missions registered while this batch plays go to the
			// next batch, and the list being iterated never changes.
			var copyRegisterdCompleteMissions = new List<MissionInfo>( registerdCompleteMissions );
			registerdCompleteMissions.Clear();
			StartCoroutine( _ShowCompleteNotification( copyRegisterdCompleteMissions ) );
		}

		private IEnumerator _ShowCompleteNotification( List<MissionInfo> missions )
		{
			yield return new WaitUntil( () => !showing );
			showing = true;

			container.alpha = 1;
			foreach( var mission in missions )
			{
				container.transform.localPosition = basePosition;
				missionNameText.text              = mission.name;
				missionNameText.MakePixelPerfect();
				// The label is sized to its rendered text plus 4 pixels; the title and icon
				// anchors are then refreshed so they follow the new width.
				missionNameText.width = Mathf.RoundToInt( missionNameText.printedSize.x ) + 4;
				missionNameText.transform.localPosition = new Vector3( 40f, missionNameText.transform.localPosition.y, 0f );
				missionClearTitle.ResetAndUpdateAnchors();
				missionClearIcon.ResetAndUpdateAnchors();
				var seq = CommonTransition.FadeSlideIn( container, SlideDirection.TOP );
				seq.AppendInterval( SHOW_TEROP_DURATION );
				seq.Append( CommonTransition.FadeSlideOut( container, SlideDirection.TOP ) );
				// One banner takes the in transition plus a 4 second hold plus the out transition;
				// the loop waits for it to finish before setting up the next mission.
				yield return seq.Play().WaitForCompletion();
			}
			showing = false;
			container.alpha = 0;
		}

		public void WebOpen( MissionListDetailInfo mission, System.Action<MissionListInfo> endAction )
		{
			StartCoroutine( _webOpen( mission, endAction) );
		}

		private IEnumerator _webOpen( MissionListDetailInfo mission, System.Action<MissionListInfo> endAction )
		{
			var url = mission.mission.detail.url;
			Debug.Log( "url:" + url );
			// The proceed request and endAction both finish before the browser opens the mission
			// page.
			yield return _proceedMission( mission, endAction );
			Application.OpenURL( url );
		}

		private IEnumerator _proceedMission( MissionListDetailInfo mission, System.Action<MissionListInfo> endAction)
		{
			// The request takes the mission type's enum name as a string rather than its number.
			var missionTypeName = System.Enum.GetName( typeof( GameEnum.MissionType ), mission.mission.detail.missionType );
			var connection = new MissionProceedConnection(missionTypeName, mission.id, dto => true);
			yield return connection;
			// The check result is shown at once, so any missions it completed appear as banners.
			UpdateCheckedMission( connection.checkDto, true );
			endAction( connection.missionListInfo );
		}
	}
}
