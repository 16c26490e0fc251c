/*
 * Plays a Spine "rare item get" effect with a reward thumbnail placed inside it, one reward at a
 * time. Create instantiates the prefab under a parent, and Initialize wires the Spine complete and
 * event handlers, hides the dummy slots, anchors the skip button and builds the thumbnail. Each
 * StartAnimation overload picks an animation by rarity; with no animation it just waits 0.2
 * seconds. Otherwise it shows the icon, plays track 0 and waits until the complete handler or the
 * skip handler sets a flag. Those two flags are shared and reset on each call, so runs must not
 * overlap.
 */
using UnityEngine;
using System.Collections;
using Spine;
using Spine.Unity;
using Dalnomex;
using TalsaRa;
using Network;
using DG.Tweening;

namespace Home.Gacha
{
	public class RareItemGetSpine : MonoBehaviourExtend
	{
		public enum AnimationType
		{
			DEFAULT,
			RARE,
			HIGH_RARE,
		}

		/// <summary>
		/// The renderer sits at depth 60, and the thumbnail is given the higher depth 65.
		/// </summary>
		const int SPINE_DEPTH = 60;
	
		[SerializeField]
		private SkeletonAnimation _rareItemGetAnim;

		[SerializeField]
		private UIUnityRenderer _uiRenderer;

		[SerializeField]
		private GameObject _iconTarget;

		[SerializeField]
		private DalnomexButtonBase _skipButton;

		private DalnomexThumbnailController _itemIcon;
		private UIWidget _itemWidget;

		private bool isCanceled;
		private bool isFinished;

		private readonly string RAREITEMGET_ANM_NAME = "rare_item_get";
		private readonly string RAREITEMGET_SPANM_NAME = "high_rare_item_get";

		private readonly string DUMMY_SPRITE_NAME = "img_item_arenamedal";

		Sequence _medalFade;

		public static readonly string RAREITEMGET_PREFAB = "Prefabs/Spine/rare_item_get";

		public static RareItemGetSpine Create(GameObject parent)
		{
			// Loads the prefab from Resources, re-parents it while keeping its local transform,
			// and copies the parent's layer before Initialize.
			RareItemGetSpine rareItemGetSpine = Instantiate(Resources.Load<RareItemGetSpine>(RAREITEMGET_PREFAB));
			rareItemGetSpine.MoveParentWithLocalTransform(parent);
			rareItemGetSpine.SetLayer(parent.layer);
			rareItemGetSpine.Initialize(parent);
			return rareItemGetSpine;
		}

		public void Initialize(GameObject parent)
		{
			// The skeleton starts fully transparent until a StartAnimation call makes it visible.
			_rareItemGetAnim.Skeleton.A = 0.0f;
			_rareItemGetAnim.state.Complete += OnCompleteSpineAnim;

			// メダルコンプリート用フェード
			_rareItemGetAnim.state.Event += delegate (Spine.AnimationState state, int trackIndex, Spine.Event e) {
				_medalFade = DOTween.Sequence()
					.Append(DOTween.To(() => {
						return _itemWidget.alpha;
					}, a => {
						_itemWidget.alpha = a;
					},0f,0.5f))
						.SetEase(DalnomexCommonAnimation.TRANSPARENT_EASE).Play();
			};

			//ダミーのパーツは埋め込んであるので透明度を0に設定
			_rareItemGetAnim.Skeleton.Slots.ForEach(slot => {
				// LastIndexOf >= 0 matches any slot name containing the name, including one
				// that equals or starts with it.
				if (slot.Data.Name.LastIndexOf(DUMMY_SPRITE_NAME) >= 0) {
					// Only region attachments are made transparent; other attachment kinds on
					// matching slots are left as they are.
					RegionAttachment attach = slot.Attachment as RegionAttachment;
					if (attach != null) {
						attach.A = 0.0f;
					}
				}
			});

			_uiRenderer.depth = SPINE_DEPTH;
			
			//中断ボタン
			_skipButton.widget.leftAnchor.Set(parent.transform, 1f, -116f);
			// Anchored to the parent's right and top edges: x runs from -116 to -2 (114 wide) and
			// y from -105 to -55 (50 high).
			_skipButton.widget.rightAnchor.Set(parent.transform, 1f, -2f);
			_skipButton.widget.bottomAnchor.Set(parent.transform, 1f, -105f);
			_skipButton.widget.topAnchor.Set(parent.transform, 1f, -55f);
			_skipButton.onClick = OnClickSkipButton;
			_skipButton.gameObject.SetActive(false);
			
			// サムネイル設定
			_iconTarget.transform.localRotation = Quaternion.identity;
			_itemIcon = DalnomexThumbnailController.Create(_iconTarget.gameObject, DalnomexThumbnailController.ThumbSize.SIZE_L);
			_itemIcon.SetDepth(65);
			// The thumbnail's alpha is controlled through this widget; it starts at 0 so nothing
			// shows before an animation.
			_itemWidget = _itemIcon.gameObject.WeakAddComponent<UIWidget>();
			_itemWidget.alpha = 0;
		}

		void OnDestroy()
		{
			// The thumbnail object was created at runtime in Initialize, so it is destroyed here
			// along with this effect.
			_itemWidget = null;
			if (_itemIcon != null) {
				Destroy(_itemIcon.gameObject);
				_itemIcon = null;
			}
		}


		public IEnumerator StartAnimation(UserGachaResultOthersInfo item)
		{
			//中断
			_skipButton.gameObject.SetActive(false);
			
			// Both flags are reset so the wait below does not pass on a previous run's state.
			isCanceled = false;
			isFinished = false;
			
			var name = GetAnimationName(item);
			// Non-rare rewards get a short pause with no effect, which still paces callers that
			// loop over rewards.
			if (string.IsNullOrEmpty(name)) {
				yield return new WaitForSeconds(0.2f);
				yield break;
			}
			SetItemIcon(item);
			// The chained assignment makes the thumbnail and the skeleton visible together.
			_itemWidget.alpha = _rareItemGetAnim.Skeleton.A = 1;
			_rareItemGetAnim.state.SetAnimation(0, name, false);
			
			yield return new WaitUntil(()=>(isFinished || isCanceled));

			// Clears the animation name and hides both again so the next call starts from a blank
			// state.
			_rareItemGetAnim.AnimationName = string.Empty;
			_itemWidget.alpha = _rareItemGetAnim.Skeleton.A = 0;
		}

		public IEnumerator StartAnimation(RewardInfo item, UserBoxgachaInfo gacha)
		{
			//中断
			_skipButton.gameObject.SetActive(false);
			
			isCanceled = false;
			isFinished = false;

			var name = GetPriseAnimationName(item, gacha);
			if (string.IsNullOrEmpty(name)) {
				yield return new WaitForSeconds(0.2f);
				yield break;
			}

			_itemIcon.UpdateReward(item);
			// The icon's collider is disabled so taps on the thumbnail do nothing during the
			// effect.
			_itemIcon.button.enabledCollider = false;
			_itemWidget.alpha = _rareItemGetAnim.Skeleton.A = 1;
			_rareItemGetAnim.state.SetAnimation(0, name, false);
			
			yield return new WaitUntil(()=>(isFinished || isCanceled));

			_rareItemGetAnim.AnimationName = string.Empty;
			_itemWidget.alpha = _rareItemGetAnim.Skeleton.A = 0;
		}

		/// <summary>
		/// Runs when any animation entry completes: it ends the wait in StartAnimation and kills a
		/// pending medal fade.
		/// </summary>
		void OnCompleteSpineAnim(Spine.AnimationState state, int trackIndex, int loopCount)
		{
			isFinished = true;

			if (_medalFade != null) {
				_medalFade.Kill();
				_medalFade = null;
			}

			//中断
			_skipButton.gameObject.SetActive(false);
		}

		/// <summary>
		/// Abilities map SSR to the high-rare animation and SR to the normal one. Items use master
		/// rarity: above 2 gives high-rare, and above 1 but not above 2 gives normal. For example,
		/// rarity 3 gives high-rare. Other types, lower rarities or a missing item give an empty
		/// name, meaning no effect.
		/// </summary>
		string GetAnimationName(UserGachaResultOthersInfo item)
		{
			switch (item.rewardItemType) {
			case GameEnum.GachaRewardItemType.ability:
				if (item.rarity == GameEnum.AbilityRarity.SSR) {
					return RAREITEMGET_SPANM_NAME;
				} else if (item.rarity == GameEnum.AbilityRarity.SR) {
					return RAREITEMGET_ANM_NAME;
				}
				break;
			case GameEnum.GachaRewardItemType.item:
				var itemInfo = DalnomexDataManager.GetMaster().GetItemInfo(item.itemId);
				if (itemInfo != null) {
					if (itemInfo.rarity > 2) {
						return RAREITEMGET_SPANM_NAME;
					} else if (itemInfo.rarity > 1) {
						return RAREITEMGET_ANM_NAME;
					}
				}
				break;
			}

			return string.Empty;
		}

		/// <summary>
		/// Uses the same thresholds as GetAnimationName, with the rarity taken from the box gacha.
		/// </summary>
		string GetPriseAnimationName(RewardInfo boxItem, UserBoxgachaInfo gacha)
		{
			var rarity = gacha.GetRarity(boxItem);
			if (rarity > 2) {
				return RAREITEMGET_SPANM_NAME;
			} else if (rarity > 1) {
				return RAREITEMGET_ANM_NAME;
			}

			return string.Empty;
		}

		void SetItemIcon(UserGachaResultOthersInfo item)
		{
			// Reward types other than ability or item leave the thumbnail's previous content in
			// place.
			switch ( item.rewardItemType ) {
			case GameEnum.GachaRewardItemType.ability:
				_itemIcon.UpdateAbility(item.effectType, item.rarity, item.weaponType);
				break;
			case GameEnum.GachaRewardItemType.item:
				_itemIcon.UpdateItemBase(item.itemId);
				break;
			}
			_itemIcon.button.enabledCollider = false;
		}

		private void OnClickSkipButton()
		{
			isCanceled = true;
			_skipButton.gameObject.SetActive(false);
		}
	}
}
