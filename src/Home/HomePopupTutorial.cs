/*
 * Shows a paged tutorial popup on the home screen. Show decides whether the popup may open, _Show
 * resolves the localized title and the detail strings, and _ShowDetails builds one page module and
 * one carousel dot per detail. Pages slide sideways through Flick, which swipes, the arrow buttons
 * or the close button (while it reads NEXT) can trigger, and SetUI keeps the arrows, dots and
 * button label in step with currentIndex. Hide destroys the pages and dots and fires the stored
 * callback through CallComplete. The createdModule list and isShowing keep a second popup from
 * opening while one is up.
 */
#define UNITY_ANDROID
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

using TalsaRa;
using TalsaRa.InvokeExtension;

namespace Home
{
	public class HomePopupTutorial : MonoBehaviourExtend
	{
		private const float INACTIVE_ALPHA = 0.3f;
		private const float ACTIVE_ALPHA = 1.0f;
		private const float CAROUSEL_POSITION = 20.0f;

		/// <summary>
		/// The step value sent to the server once a one-time popup starts, and the value
		/// TypeValidation reads as already cleared, so both uses must agree.
		/// </summary>
		private const int CLEAR_STEP = 1;

		private static readonly string TUTORIAL_ID_PREFIX = "popup_";

		private static readonly string TUTORIAL_TITLE_PREFIX = "home.popup_tutorial.";

		private static readonly string BUTTON_OK_LABEL = "ui.popup.ok";

		private static readonly string BUTTON_NEXT_LABEL = "ui.popup.next";

		[SerializeField]
		private HomePopupTutorialModule modulePrefab;

		[SerializeField]
		private UISprite carouselPrefab;

		[SerializeField]
		private UIWidget background;

		[SerializeField]
		private BoxCollider bgCollider;

		[SerializeField]
		private DalnomexButtonBase closeButton;

		[SerializeField]
		private UILabel closeButtonLabel;

		[SerializeField]
		private DalnomexButtonBase arrowR;

		[SerializeField]
		private DalnomexButtonBase arrowL;

		[SerializeField]
		private GameObject carouselTarget;

		[SerializeField]
		private UIPanel panel;

		/// <summary>
		/// True while a slide tween runs; Flick ignores all input until the tween's final callback
		/// clears it.
		/// </summary>
		private bool isAnimation;

		/// <summary>
		/// Latches true once the last page has been reached and stays true until the next show, so
		/// the close button keeps OK even after paging back.
		/// </summary>
		private bool showLastIndex;

		private int currentIndex;

		private List<HomePopupTutorialModule> createdModule = new List<HomePopupTutorialModule>();

		private List<UISprite> createdCarousels = new List<UISprite>();

		private Action onComplete;

		public bool isShowing { get; private set; }

		private void Start()
		{
			closeButton.onClick = Hide;

			arrowR.onClick = FlickRight;

			arrowL.onClick = FlickLeft;

			SetEnable(false);
		}

		public bool Show(PopupTutorialType type, Action onComplete = null)
		{
			return Show(type, (List<string>)null, onComplete);
		}

		// xは説明文、yはタイトル下に表示する文
		public bool Show(PopupTutorialType type, List<Tuple<string, string>> tutorials, Action onComplete = null)
		{
			// タプルを分けて渡す
			List<string> details = new List<string>();
			List<string> subTitles = new List<string>();

			// A null Item1 or Item2 becomes an empty string, which keeps both lists index-aligned
			// with tutorials; a null tutorials list throws at Count.
			for (int i = 0; i < tutorials.Count; ++i)
			{
				details.Add((tutorials[i].Item1 != null) ? tutorials[i].Item1.ToString() : string.Empty);
				subTitles.Add((tutorials[i].Item2 != null) ? tutorials[i].Item2.ToString() : string.Empty);
			}

			return Show(type, details, onComplete, subTitles);
		}

		public bool Show(PopupTutorialType type, List<string> details, Action onComplete = null, List<string> subTitles = null)
		{
			string onceTutorialId = GetOnceTutorialId(type);

			// Popups with a one-time id open only after the user's main tutorial is cleared, while
			// popups without an id skip this check. A refusal still invokes onComplete, so callers
			// are not left waiting.
			if (!(string.IsNullOrEmpty(onceTutorialId) || DalnomexDataManager.GetUser().tutorial.isCleared))
			{
				onComplete.InvokeSafe();

				return false;
			}

			if (!TypeValidation(type))
			{
				onComplete.InvokeSafe();

				return false;
			}

			this.onComplete = onComplete;

			DalnomexKeyBinding.AddAndroidBackKeyBinding(closeButton.gameObject, panel.depth);

			StartCoroutine(_Show(type, details, subTitles));

			// True means the show began, not that pages appeared; _Show can still stop early and
			// fire onComplete.
			return true;
		}

		// ここがtrueの場合のみ表示
		public bool TypeValidation(PopupTutorialType type)
		{
			// オフラインの場合は表示しない
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				return false;
			}

			// 表示中の場合は表示しない
			if (isShowing)
			{
				return false;
			}

			// 生成されたモジュールがある場合は表示しない
			if (createdModule.Count != 0)
			{
				return false;
			}

			// 既にクリアしてる場合は表示しない
			Network.UserTutorialInfo info = DalnomexDataManager.GetUser().GetTutorialInfo(GetOnceTutorialId(type));

			// A stored step equal to CLEAR_STEP means the server already recorded this popup, so
			// it stays hidden.
			if (info != null && info.step == CLEAR_STEP)
			{
				return false;
			}

			return true;
		}

		private IEnumerator _Show(PopupTutorialType type, List<string> details, List<string> subTitles = null)
		{
			// チュートリアルのタイトル取得

			string title = string.Empty;

			// A type with no title entry ends here, and CallComplete fires onComplete even though
			// isShowing was never set.
			if (!HomePopupTutorialDefine.TUTORIAL_TITLE_DEFINE.TryGetValue(type, out title))
			{
				CallComplete();

				yield break;
			}

			title = Localize.Get(TUTORIAL_TITLE_PREFIX + title);

			// チュートリアルの説明取得

			details = GetTutorialDetails(type, details);

			// Only EVENT, EVENT_HINT, TOWER and TOWER_HOWTO use the caller's details. Every other
			// type takes its fixed list from HomePopupTutorialDefine and ignores what was passed.
			// An empty result ends the show the same way a missing title does.
			if (details == null || details.Count == 0)
			{
				CallComplete();

				yield break;
			}

			isAnimation = false;

			isShowing = true;

			showLastIndex = false;

			bgCollider.enabled = true;

			// IDが寄せられていない場合は送らない

			string onceTutorialId = GetOnceTutorialId(type);

			// The clear step is sent as soon as the popup starts, before the user pages through
			// it, and the connection is created without being yielded on.
			if (!string.IsNullOrEmpty(onceTutorialId))
			{
				new Network.TutorialProceedConnection(onceTutorialId, CLEAR_STEP);
			}

			yield return StartCoroutine(_ShowDetails(title, details, subTitles));
		}

		private IEnumerator _ShowDetails(string title, List<string> details, List<string> subtitles = null)
		{
			int index = 1;

			// Every page starts one screen width to the right, off view; only the first is moved
			// to the centre once it is ready.
			float initialPosition = ScreenManager.ScreenSize.x;

			for (int i = 0; i < details.Count; ++i)
			{
				HomePopupTutorialModule module = Instantiate(modulePrefab);

				module.MoveParentWithLocalTransform(gameObject);

				// A non-null subtitles list is indexed by i, so it needs at least as many entries
				// as details. An empty entry falls back to a localized lookup keyed by the detail
				// string, which defaults to an empty string.
				if (subtitles != null && !string.IsNullOrEmpty(subtitles[i]))
				{
					module.Setup(title, subtitles[i], details[i]);
				}
				else
				{
					// サブタイトル設定のない物は通常の設定
					module.Setup(title, Localize.GetOrDefault(TUTORIAL_TITLE_PREFIX + details[i], string.Empty), details[i]);
				}

				module.transform.localPosition = new Vector3(initialPosition, 0.0f, 0.0f);

				createdModule.Add(module);

				UISprite carousel = Instantiate(carouselPrefab);

				AddChildWithLocalTransform(carousel.gameObject, carouselTarget);

				// Dots sit 20 units apart, centred on zero. With 3 details the base is -30 + 10 =
				// -20, giving x values of -20, 0 and 20.
				float carouselPositionX = (-details.Count * 10) + 10;
				float x = carouselPositionX + (CAROUSEL_POSITION * (index - 1));

				carousel.transform.localPosition = new Vector3(x, 0.0f, 0.0f);

				createdCarousels.Add(carousel);

				++index;
			}

			arrowL.gameObject.SetActive(createdModule.Count > 1);

			arrowR.gameObject.SetActive(createdModule.Count > 1);

			// Only the first page's isDone is awaited before paging is enabled.
			yield return new WaitUntil(() => createdModule[0].isDone);

			currentIndex = 0;

			createdModule[currentIndex].SetLocalPosition(Vector3.zero);

			// With a single page the last page is already showing, so the button starts as OK.
			showLastIndex = createdModule.Count == 1;

			SetUI();

			SetEnable(true);

			// Swipes are subscribed only once the popup is ready, and Hide removes this
			// subscription.
			InputManager.Instance.FlickCallback += Flick;
		}

		public void Hide()
		{
			InputManager.Instance.FlickCallback -= Flick;

			// Emptying both lists here is what lets TypeValidation accept the next show.
			for (int i = 0; i < createdModule.Count; ++i)
			{
				Destroy(createdModule[i].gameObject);
			}

			for (int i = 0; i < createdCarousels.Count; ++i)
			{
				Destroy(createdCarousels[i].gameObject);
			}

			createdModule.Clear();

			createdCarousels.Clear();

			SetEnable(false);

			isShowing = false;

			bgCollider.enabled = false;

			CallComplete();
		}

		/// <summary>
		/// The right arrow passes LEFT because a leftward swipe moves to the next page; FlickLeft
		/// is the mirror of this.
		/// </summary>
		private void FlickRight()
		{
			Flick(InputManager.Direction.LEFT);
		}

		private void FlickLeft()
		{
			Flick(InputManager.Direction.RIGHT);
		}

		private void Flick(InputManager.Direction direction)
		{
			// Input is ignored during a slide, for any direction with a vertical bit set, and when
			// there is only one page.
			if (isAnimation ||
				(direction & InputManager.Direction.VERTICAL) != 0 ||
				createdModule.Count <= 1)
			{
				return;
			}

			// RIGHT steps back: the previous page enters from -width and the current page exits to
			// +width. Other horizontal directions step forward with the signs swapped. For
			// example, with width 1080 at index 0 of 3, LEFT places index 1 at 1080 and slides it
			// to 0 while index 0 moves to -1080.
			bool isRight = (direction == InputManager.Direction.RIGHT);

			float positionX = ScreenManager.ScreenSize.x;
			float initialPositionX = -positionX;

			if (!isRight)
			{
				positionX *= -1.0f;
				initialPositionX *= -1.0f;
			}

			int nextIndex = currentIndex;

			HomePopupTutorialModule current = createdModule[currentIndex];

			if (isRight)
			{
				nextIndex -= 1;

				// Stepping past either end returns before the sound or tween, so nothing changes.
				if (nextIndex < 0)
				{
					return;
				}
			}
			else
			{
				nextIndex += 1;

				if (nextIndex == createdModule.Count)
				{
					return;
				}
			}

			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.SWIPE);

			HomePopupTutorialModule next = createdModule[nextIndex];

			next.transform.localPosition = new Vector3(initialPositionX, 0.0f, 0.0f);

			isAnimation = true;

			arrowR.widget.enabled = arrowL.widget.enabled = false;

			Sequence seq = DOTween.Sequence();

			seq.Append(next.transform.DOLocalMoveX(0.0f,
				DalnomexCommonAnimation.SHORT_DURATION)
				.SetEase(DalnomexCommonAnimation.MOVE_EASE))
			     .Join(current.transform.DOLocalMoveX(positionX,
					DalnomexCommonAnimation.SHORT_DURATION)
					.SetEase(DalnomexCommonAnimation.MOVE_EASE))
					.AppendCallback(
				() =>
				{
					isAnimation = false;

					currentIndex = nextIndex;

					if (!showLastIndex)
					{
						showLastIndex = currentIndex == createdModule.Count - 1;
					}

					arrowR.widget.enabled = arrowL.widget.enabled = true;

					SetUI();
				})
				.Play();
		}

		private void SetUI()
		{
			// At the first and last pages the matching arrow is dimmed to INACTIVE_ALPHA and its
			// collider turned off; only the dot at currentIndex is at full alpha.
			arrowL.widget.alpha = (currentIndex != 0) ? ACTIVE_ALPHA : INACTIVE_ALPHA;

			arrowR.widget.alpha = (currentIndex != (createdModule.Count - 1)) ? ACTIVE_ALPHA : INACTIVE_ALPHA;

			arrowL.enabledCollider = (currentIndex != 0);

			arrowR.enabledCollider = (currentIndex != (createdModule.Count - 1));

			for (int i = 0; i < createdCarousels.Count; ++i)
			{
				createdCarousels[i].alpha = (i != currentIndex) ? INACTIVE_ALPHA : ACTIVE_ALPHA;
			}

			// ボタンをOKからNEXTに切り替え

			if (showLastIndex)
			{
				closeButton.onClick = Hide;

				closeButtonLabel.text = Localize.Get(BUTTON_OK_LABEL);
			}
			else
			{
				closeButton.onClick = FlickRight;

				closeButtonLabel.text = Localize.Get(BUTTON_NEXT_LABEL);
			}
		}

		private string GetOnceTutorialId(PopupTutorialType type)
		{
			// The listed types have no one-time id, so they are neither tracked nor sent to the
			// server. All other types map to the prefix plus the lowercased enum name, so TOWER
			// gives popup_tower.
			switch (type)
			{
				case PopupTutorialType.MAIN_END:
				case PopupTutorialType.MAIN_BATTLE:
				case PopupTutorialType.MAIN_TRAINING:
				case PopupTutorialType.MAIN_VR:
				case PopupTutorialType.EVENT:
				case PopupTutorialType.EVENT_HINT:
				case PopupTutorialType.TOWER_HOWTO:
				case PopupTutorialType.END_CONTENT:
					return string.Empty; // チュートリアルId(nameは除く)がないPopupは指定しないで回す

				default:
					return TUTORIAL_ID_PREFIX + type.ToString().ToLower();
			}
		}

		private List<string> GetTutorialDetails(PopupTutorialType type, List<string> details)
		{
			switch (type)
			{
				case PopupTutorialType.EVENT:
				case PopupTutorialType.EVENT_HINT:
				case PopupTutorialType.TOWER:
				case PopupTutorialType.TOWER_HOWTO:
					return details;
				default:
					return HomePopupTutorialDefine.GetTutorialDetails(type);
			}
		}

		private void SetEnable(bool enable)
		{
			arrowR.widget.enabled = arrowL.widget.enabled = background.enabled = enable;

			closeButton.gameObject.SetActive(enable);
		}

		private void CallComplete()
		{
			// Clearing after the call makes each stored callback fire at most once, whether the
			// show ends early or through Hide.
			onComplete.InvokeSafe();

			onComplete = null;
		}
	}
}
