/*
 * Builds the ability enhancement panel from a prefab under a given parent and fills its labels
 * from the next level's data, comparing the cost with the user's luna. It also plays result
 * effects on four Spine skeletons. Each Play method shows and starts all four skeletons. A
 * Complete handler on the main skeleton, attached on the first play, hides all four again when the
 * main animation ends. Gauge and sub-ability animations are passed on to the detail object.
 */
using UnityEngine;
using TalsaRa;

namespace Home
{
	public class AbilityEnhanceContent : MonoBehaviourExtend
	{
		// ==================================================
		// serialize

		[SerializeField]
		private AbilityEnhanceWindowDetailObject _abilityDetail = null;

		[SerializeField]
		private UILabel _mainLabel = null;

		[SerializeField]
		private UILabel _warningLabel = null;

		[SerializeField]
		private Spine.Unity.SkeletonAnimation _backAnim = null;

		[SerializeField]
		private Spine.Unity.SkeletonAnimation _backLightAnim = null;

		[SerializeField]
		private Spine.Unity.SkeletonAnimation _mainAnim = null;

		[SerializeField]
		private Spine.Unity.SkeletonAnimation _iconAnim = null;

		// ==================================================
		// const

		private const string DEFAULT_ANIM				= "animation";
		/// <summary>
		/// Animation names for the main skeleton only; the back, back-light and icon skeletons
		/// always play DEFAULT_ANIM.
		/// </summary>
		private const string GREAT_SUCCESS_ANIM			= "great-success-level-up";
		private const string SUCCESS_ANIM				= "success";
		private const string SUCCESS_LEVEL_UP_ANIM		= "success-level-up";

		// ==================================================
		// private

		private bool _isInit = false;

		// ==================================================
		// static

		public static AbilityEnhanceContent Create(GameObject parent)
		{
			// The instance is placed under the parent with its local transform kept, and given the
			// parent's layer.
			AbilityEnhanceContent content = Instantiate(Resources.Load<AbilityEnhanceContent>("Prefabs/Window/AbilityEnhanceContent"));
			content.MoveParentWithLocalTransform(parent);
			content.SetLayer(parent.layer);
			return content;
		}

		// ==================================================
		// public

		public AbilityEnhanceContent SetAbility(Network.UserAbilityInfo abilityInfo, Network.AbilityParametersInfo nextLevelInfo)
		{
			_abilityDetail.SetView(abilityInfo, nextLevelInfo.value);
			// The next level's luna cost is passed as the format argument of the localized text.
			_mainLabel.text = Localize.Get("ability.enhance", nextLevelInfo.luna);

			int ownLuna = DalnomexDataManager.GetUser().luna;

			// The warning is empty when owned luna covers the cost; for example, owning 500 with a
			// cost of 500 shows no warning.
			_warningLabel.text = (ownLuna >= nextLevelInfo.luna) ? "" : Localize.Get("ability.enhance.shortage");

			return this;
		}

		public void SetLevelMax(Network.UserAbilityInfo abilityInfo)
		{
			_abilityDetail.SetCurrentView(abilityInfo);
			_mainLabel.enabled = false;
			_warningLabel.text = Localize.Get("ability.enhance.max");
			// Only y moves to -95.6; x and z are kept, and the main label is hidden.
			_warningLabel.transform.localPosition = new Vector3(
				_warningLabel.transform.localPosition.x, -95.6f, _warningLabel.transform.localPosition.z);
		}

		public void PlayGreatSuccessAnimation()
		{
			ResultAnimation(GREAT_SUCCESS_ANIM);
		}

		public void PlaySuccessAnimation()
		{
			ResultAnimation(SUCCESS_ANIM);
		}

		public void PlaySuccessLevelUpAnimation()
		{
			ResultAnimation(SUCCESS_LEVEL_UP_ANIM);
		}

		// ==================================================
		// private

		private void OnComplete(Spine.AnimationState state, int trackIndex, int loopCount)
		{
			SetActiveAnimation(false);
		}

		private void ResultAnimation(string mainAnimName)
		{
			SetActiveAnimation(true);

			// Every skeleton plays on track 0 without looping, so Complete fires once per play.
			_backAnim.state.SetAnimation(0, DEFAULT_ANIM, false);
			_backLightAnim.state.SetAnimation(0, DEFAULT_ANIM, false);
			_mainAnim.state.SetAnimation(0, mainAnimName, false);
			_iconAnim.state.SetAnimation(0, DEFAULT_ANIM, false);

			// The handler is attached only once; without the flag, each play would add another
			// subscription.
			if (!_isInit)
			{
				_mainAnim.state.Complete += OnComplete;
				_isInit = true;
			}
		}

		private void SetActiveAnimation(bool active)
		{
			_backAnim.gameObject.SetActive(active);
			_backLightAnim.gameObject.SetActive(active);
			_mainAnim.gameObject.SetActive(active);
			_iconAnim.gameObject.SetActive(active);
		}

		public void PlayGaugeAnimation(bool isMax, System.Action onEnd)
		{
			_abilityDetail.PlayGaugeAnimation(isMax, onEnd);
		}

		public void PlaySubAbilityAnimation()
		{
			_abilityDetail.PlayGetSubAbilityAnimation();
		}
	}
}
