/*
 * Base class for home-screen displays that HomeSceneManager switches between. Unity's Start calls
 * the subclass OnStart and only then sets onStartReady. The sealed lifecycle overrides wrap
 * subclass hooks in a fixed order. On enable, the object is activated, OnHomeEnableStartCoroutine
 * runs, the light angle is set and input is turned off. When enabling completes,
 * OnHomeEnableComplete runs and then input is turned on. On disable, the subclass coroutine runs
 * before input is turned off. Serialized fields supply each display's background, BGM, header,
 * footer and menu settings.
 */
using System.Collections;
using UnityEngine;

namespace Home
{
	public abstract class HomeDisplayBase : DisplayBase
	{
		[SerializeField]
		protected HomeSceneManager.BackgroundType backgroundType;

		[SerializeField]
		protected HomeSceneManager.BGMType bgmType;

		private HomeSceneManager _manager;

		[SerializeField]
		protected bool enableHeader = true;

		[SerializeField]
		protected bool enableFooter = true;

		[SerializeField]
		private bool enableMenu = true;

		protected HomeSceneManager manager
		{
			get
			{
				// The lookup is cached only once it finds a HomeSceneManager, so the display must
				// sit under one in the hierarchy. If none is found, every access searches again
				// and returns null.
				if (_manager == null)
				{
					_manager = GetComponentInParent<HomeSceneManager>();
				}
				return _manager;
			}
		}

		public Transform headerAncTarget
		{
			get
			{
				return manager.ui.header.headerTarget;
			}
		}

		public Transform footerAncTarget
		{
			get
			{
				return manager.ui.footer.footerTarget;
			}
		}

		public Vector2 ScreenHalfSize
		{
			get
			{
				return TalsaRa.ScreenManager.ScreenHalfSize;
			}
		}

		public Vector3 ScreenSize
		{
			get
			{
				return TalsaRa.ScreenManager.ScreenSize;
			}
		}

		public MissionHelper missionHelper
		{
			get
			{
				return manager.missionHelper;
			}
		}

		public HomePopupTutorial popupTutorial
		{
			get
			{
				return manager.popupTutorialController;
			}
		}

		public bool onStartReady { get; private set; }

		public bool fromBackButton
		{
			get
			{
				return manager.changeDisplayFromBackButton;
			}
		}

		/// <summary>
		/// onStartReady becomes true only after OnStart returns, so a subclass's registration and
		/// setup run before other code sees the flag.
		/// </summary>
		public void Start()
		{
			OnStart();
			onStartReady = true;
		}

		protected bool RegisterScene(HomeSceneManager.DisplayState state)
		{
			return manager.RegistDisplay(state, this);
		}

		public sealed override void OnEnableStart()
		{
			// Input is turned off at the start of enabling and turned back on only in
			// OnEnableComplete, so the display takes no input while it is being shown.
			SetEnableInputAction(false);
			base.OnEnableStart();
		}

		public sealed override void OnEnableComplete()
		{
			// The subclass hook runs before input is turned on, so its setup finishes first.
			OnHomeEnableComplete();
			SetEnableInputAction(true);
		}

		public sealed override IEnumerator OnEnableStartCoroutine()
		{
			SetActive(true);
			yield return StartCoroutine(OnHomeEnableStartCoroutine());
			// The light angle is set after the subclass coroutine and before OnEnableStart, each
			// time the display is enabled.
			GameLightController.Instance.eulerAngles = new Vector3(50f, 160f, 0f);
			OnEnableStart();
		}

		public sealed override void OnDisableStart()
		{
			SetEnableInputAction(false);
			base.OnDisableStart();
		}

		public sealed override void OnDisableComplete()
		{
			OnHomeDisableComplete();
		}

		/// <summary>
		/// The subclass coroutine finishes before OnDisableStart, so input stays in its current
		/// state while the hook runs.
		/// </summary>
		public sealed override IEnumerator OnDisableStartCoroutine()
		{
			yield return StartCoroutine(OnHomeDisableStartCoroutine());
			OnDisableStart();
		}

		protected virtual void OnHomeEnableComplete()
		{
		}

		protected virtual IEnumerator OnHomeEnableStartCoroutine()
		{
			yield break;
		}

		protected virtual void OnHomeDisableComplete()
		{
		}

		protected virtual IEnumerator OnHomeDisableStartCoroutine()
		{
			yield break;
		}

		public HomeSceneManager.BackgroundType GetBackgroundType()
		{
			return backgroundType;
		}

		public HomeSceneManager.BGMType GetBGMType()
		{
			return bgmType;
		}

		public virtual bool IsEnableHeader()
		{
			return enableHeader;
		}

		public virtual bool IsEnableFooter()
		{
			return enableFooter;
		}

		public virtual bool IsEnableMenu()
		{
			return enableMenu;
		}

		public void SetAutoLevelLight(bool isAutoLevel = true)
		{
			// Only false does anything, and it resets the light; true leaves the light as it is.
			if (!isAutoLevel)
			{
				GameLightController.Instance.ResetLight();
			}
		}

		/// <summary>
		/// The default does nothing; subclasses override it to respond to the input on and off
		/// calls made during enable and disable.
		/// </summary>
		public virtual void SetEnableInputAction(bool enable)
		{
		}
	}
}
