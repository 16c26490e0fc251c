/*
 * Shows or hides a Spine loading animation together with a BoxCollider. Enable also restarts track
 * 0 from its beginning.
 */
using TalsaRa;
using UnityEngine;

namespace Loading
{
	public class NetworkLoading : MonoBehaviourExtend
	{
		[SerializeField]
		private Spine.Unity.SkeletonAnimation anim;

		[SerializeField]
		private BoxCollider _collider;

		public void Enable()
		{
			anim.state.GetCurrent(0).Time = 0f;
			anim.gameObject.SetActive(true);
			_collider.enabled = true;
		}

		public void Disable()
		{
			anim.gameObject.SetActive(false);
			_collider.enabled = false;
		}
	}
}
