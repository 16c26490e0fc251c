/*
 * Card detail panel that combines a header, a parameter page and a skill page. It switches pages
 * by flick or arrow buttons and toggles a card's lock through a network connection. Create
 * instantiates the prefab under a parent, and Setup fills all containers and returns the slide-in
 * sequence. The busy flag is shared, so a page switch and a lock request never overlap, and either
 * one blocks new flicks until it finishes.
 */
using System.Collections;
using UnityEngine;
using TalsaRa;
using DG.Tweening;
using static DalnomexCommonAnimation;

namespace Home.CardDetail
{
	public class CardDetailUIModule : MonoBehaviourExtend
	{
		private const string PREFAB_PATH = "Prefabs/Card/Detail/CardDetailUIModule";

		[SerializeField]
		private UIPanel panel;
		[SerializeField]
		private CardDetailUIColorAttacher colorAttacher;
		[SerializeField]
		private CardDetailParameterContainer paramContainer;
		[SerializeField]
		private CardDetailCommonContainer commonContainer;
		[SerializeField]
		private CardDetailSkillContainer skillContainer;
		[SerializeField]
		private DalnomexButtonBase switcherArrowL, switcherArrowR;
		[SerializeField]
		private UIWidget carouselL, carouselR;

		public bool flickEnable { get; set; }
		public bool busy { get; private set; }
		public CardDetailUIMode mode { get; private set; }

		private CardDetailModuleParameter param;

		private void Awake()
		{
			flickEnable = true;
			commonContainer.tapLockCallback = OnTapLockButton;
			// The right arrow acts like a left flick toward the skill page, and the left arrow
			// like a right flick back to parameters.
			switcherArrowR.onClick = () => { Flick(InputManager.Direction.LEFT); };
			switcherArrowL.onClick = () => { Flick(InputManager.Direction.RIGHT); };
		}

		public static CardDetailUIModule Create(GameObject parent)
		{
			var prefab = Resources.Load<CardDetailUIModule>(PREFAB_PATH);
			var module = Instantiate<CardDetailUIModule>(prefab);
			module.MoveParentWithLocalTransform(parent);
			return module;
		}

		private void Initialize()
		{
			paramContainer.transform.localPosition = Vector3.zero;
			// The skill page waits one screen width to the right of the parameter page.
			skillContainer.transform.localPosition = new Vector3(ScreenManager.ScreenSize.x, 0.0f, 0.0f);
			mode = CardDetailUIMode.PARAMETER;
			// On the parameter page, the left arrow and right carousel are dimmed to 0.3 while
			// their counterparts stay at 1.
			carouselR.alpha = switcherArrowL.widget.alpha = 0.3f;
			carouselL.alpha = switcherArrowR.widget.alpha = 1f;
			switcherArrowL.enabledCollider = switcherArrowR.enabledCollider = true;
			busy = false;
		}

		public Sequence Setup(CardDetailModuleParameter param)
		{
			colorAttacher.Attach(GameDefine.ATTRIBUTE_COLOR[param.card.attribute]);
			// Initialize runs before the containers fill, resetting mode and busy from any earlier
			// card.
			Initialize();
			this.param = param;
			this.commonContainer.Setup(param);
			this.paramContainer.Setup(param);
			this.skillContainer.Setup(param);
			return CommonTransition.FadeSlideIn(panel, SlideDirection.BOTTOM);
		}

		private CardDetailUIContainerBase GetContainer(CardDetailUIMode target)
		{
			return target == CardDetailUIMode.PARAMETER ? paramContainer : skillContainer as CardDetailUIContainerBase;
		}

		private CardDetailUIContainerBase GetOtherContainer(CardDetailUIMode target)
		{
			return target == CardDetailUIMode.SKILL ? paramContainer : skillContainer as CardDetailUIContainerBase;
		}

		private void OnEnable()
		{
			// Subscribed while enabled and removed on disable, so a disabled module ignores
			// flicks.
			InputManager.Instance.FlickCallback += Flick;
		}

		private void OnDisable()
		{
			InputManager.Instance.FlickCallback -= Flick;
		}

		public void Flick(InputManager.Direction direction)
		{
			if (!flickEnable || busy) return;
			CardDetailUIMode targetMode;
			// Any vertical bit cancels the flick. RIGHT targets parameters, and every other
			// horizontal direction targets skills.
			if ((direction & InputManager.Direction.VERTICAL) != 0) return;
			else if (direction == InputManager.Direction.RIGHT) targetMode = CardDetailUIMode.PARAMETER;
			else targetMode = CardDetailUIMode.SKILL;

			// A flick toward the page already shown returns before the sound plays.
			if (targetMode == mode) return;
			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.SWIPE);
			StartCoroutine(SwitchMode());
		}

		private IEnumerator SwitchMode()
		{
			busy = true;
			var before = GetContainer(mode);
			var after = GetOtherContainer(mode);

			var outTween = before.GetSwitchOutSequence();
			var inTween = after.GetSwitchInSequence();

			outTween.Play();
			inTween.Play();

			// Both arrows dim and lose their colliders while the slides run.
			carouselR.alpha = switcherArrowL.widget.alpha = 0.3f;
			carouselL.alpha = switcherArrowR.widget.alpha = 0.3f;
			switcherArrowL.enabledCollider = switcherArrowR.enabledCollider = false;

			yield return outTween.WaitForCompletion();
			yield return inTween.WaitForCompletion();

			// mode still holds the page being left, so leaving PARAMETER lights the left arrow and
			// right carousel for the skill page.
			if (mode == CardDetailUIMode.PARAMETER)
			{
				carouselR.alpha = switcherArrowL.widget.alpha = 1f;
				carouselL.alpha = switcherArrowR.widget.alpha = 0.3f;
			}
			else
			{
				carouselL.alpha = switcherArrowR.widget.alpha = 1f;
				carouselR.alpha = switcherArrowL.widget.alpha = 0.3f;
			}
			switcherArrowL.enabledCollider = switcherArrowR.enabledCollider = true;

			busy = false;
			// mode flips only after both tweens finish, so GetContainer picks the right pages on
			// the next switch.
			mode = (mode == CardDetailUIMode.PARAMETER ? CardDetailUIMode.SKILL : CardDetailUIMode.PARAMETER);
		}

		public void OnTapLockButton()
		{
			StartCoroutine(_OnTapLockButton());
		}

		private IEnumerator _OnTapLockButton()
		{
			if (busy || param.type != CardDetailModuleType.USER) yield break;
			busy = true;
			// Only USER cards can be toggled, and the new lock value is applied locally only after
			// the connection yields.
			yield return new Network.CardChangeStatusConnection(param.userCardId, !param.locked);

			param.ChangeLockStatus(!param.locked);
			this.commonContainer.ChangeLockStatus(param.locked);
			busy = false;
		}

		public void SetBottomMargin(int bottomMargin)
		{
			commonContainer.SetBottomMargin(bottomMargin);
			paramContainer.SetBottomMargin(bottomMargin);
			skillContainer.SetBottomMargin(bottomMargin);
		}

		/// <summary>
		/// 詳細情報/スキル情報から拡大時にアニメーションさせる
		/// </summary>
		/// <param name="zoomIn">拡大中であるならtrue</param>
		public void OnImageZoomTransition(bool zoomIn)
		{
			if (zoomIn)
			{
				// Zooming in slides the panel down by a full screen height over 0.4 s. Zooming out
				// returns it to y = 0.
				transform.DOLocalMoveY(-ScreenManager.ScreenSize.y, 0.4f).SetEase(Ease.OutQuad);
			}
			else
			{
				transform.DOLocalMoveY(0f, 0.4f).SetEase(Ease.OutQuad);
			}
		}
	}
}
