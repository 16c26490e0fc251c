/*
 * Shows a card image behind a Spine animation. SetCardTexture clears the previous card and builds
 * a new card texture at a fixed size, one depth above the panel. It then hides this object and
 * waits for the download callback, which fires whether or not the download succeeded. After that,
 * StartAnimation reactivates the object and plays the animation named "animation".
 */
using UnityEngine;
using System.Collections;
using TalsaRa;
using Network;
using Loading;

namespace Home.GachaAnimation
{
	public class GachaAnimationCardSpine : TalsaRa.MonoBehaviourExtend
	{
		private const int WIDTH = 584;
		private const int HEIGHT = 876;
		
		// Inspector property
		[SerializeField]
		private GameObject _container;
		[SerializeField]
		private UIPanel _panel;
		[SerializeField]
		private Spine.Unity.SkeletonAnimation _animation;




		public IEnumerator SetCardTexture(string cardId)
		{
			StopAnimation();
			
			bool finishedDownload = false;
			CardTexture cardTex = CardTexture.Create(_container, DalnomexDataManager.GetMaster().GetCardInfo(cardId), (bool success) =>
			{
				finishedDownload = true;
			});
			cardTex.SetSize(WIDTH, HEIGHT);
			cardTex.SetDepth(_panel.depth + 1);

			gameObject.SetActive(false); // dont play animation before texture setup

			// ロード完了を待つ
			yield return new WaitUntil(() => finishedDownload);
		}

		public void StartAnimation()
		{
			gameObject.SetActive(true);
			_animation.AnimationName = "animation";
		}

		public void StopAnimation()
		{
			NGUITools.DestroyChildren(_container.transform);
			// Clearing the animation name stops playback, and the line above removes any earlier
			// card texture, so each SetCardTexture call starts from an empty container.
			_animation.AnimationName = string.Empty;
		}
	}
}
