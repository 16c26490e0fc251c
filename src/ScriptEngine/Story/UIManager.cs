/*
 * Holds inspector-assigned references to the story UI and exposes them through read-only
 * properties. These are four layers with one transition cover each, the headers, a touch area, a
 * VR canvas and a set of window containers. Window properties look up the typed content inside
 * their container on every read. OnClear returns all of it to a starting state: covers reset,
 * headers and the VR canvas hidden, touch handlers removed, and each window cleared.
 */
using UnityEngine;

namespace ScriptEngine.Story
{
	public class UIManager : AbstractManager<StoryEngine>
	{
		[SerializeField]
		protected UIElement root;

		[SerializeField]
		protected UIElement backgroundLayer;

		[SerializeField]
		protected UIElement mainLayer;

		[SerializeField]
		protected UIElement foregroundLayer;

		[SerializeField]
		protected UIElement uiLayer;

		/// <summary>
		/// Each layer has its own cover, and all four are reset in OnClear.
		/// </summary>
		[SerializeField]
		protected UITransitionImage backgroundCover;

		[SerializeField]
		protected UITransitionImage mainCover;

		[SerializeField]
		protected UITransitionImage foregroundCover;

		[SerializeField]
		protected UITransitionImage uiCover;

		[SerializeField]
		protected UIElement header;

        [SerializeField]
        protected UIElement gyroModeHeader;

        [SerializeField]
        protected UIVRModeHeader vrModeHeader;

		/// <summary>
		/// Handlers added to it are all removed in OnClear.
		/// </summary>
		[SerializeField]
		protected UITouchButton touchScreen;

		/// <summary>
		/// Windows are reached through the content of these containers, so each container must hold
		/// content of the type its property asks for.
		/// </summary>
		[SerializeField]
		protected UIContainer messageWindowContainer;

		[SerializeField]
		protected UIContainer logWindowContainer;

		[SerializeField]
		protected UIContainer directionWindowContainer;

		[SerializeField]
		protected UIContainer titleWindowContainer;

        [SerializeField]
        protected UIContainer playModeSettingWindowContainer;

		[SerializeField]
		protected UIContainer vrPreparationWindowContainer;

		[SerializeField]
		protected UIContainer swipeGuideArrowContainer;

        /// <summary>
        /// Referenced directly rather than through a container, and only hidden, not cleared, in
        /// OnClear.
        /// </summary>
        [SerializeField]
        protected UIVRCanvas vrCanvas;

		[SerializeField]
		protected UIContainer vrCountDownWindowContainer;

		public UIElement Root {
			get {
				return this.root;
			}
		}
		public UIElement BackgroundLayer {
			get {
				return this.backgroundLayer;
			}
		}
		public UIElement MainLayer {
			get {
				return this.mainLayer;
			}
		}
		public UIElement ForegroundLayer {
			get {
				return this.foregroundLayer;
			}
		}
		public UIElement UILayer {
			get {
				return this.uiLayer;
			}
		}
		public UITransitionImage BackgroundCover {
			get {
				return this.backgroundCover;
			}
		}
		public UITransitionImage MainCover {
			get {
				return this.mainCover;
			}
		}
		public UITransitionImage ForegroundCover {
			get {
				return this.foregroundCover;
			}
		}
		public UITransitionImage UICover {
			get {
				return this.uiCover;
			}
		}
		public UIElement Header {
			get {
				return this.header;
			}
		}
        public UIElement GyroModeHeader
        {
            get
            {
                return this.gyroModeHeader;
            }
        }
        public UIVRModeHeader VRModeHeader
        {
            get
            {
                return this.vrModeHeader;
            }
        }
		public UITouchButton TouchScreen {
			get {
				return this.touchScreen;
			}
		}
		/// <summary>
		/// Resolved through GetContent on each access rather than cached.
		/// </summary>
		public UIMessageWindow MessageWindow {
			get {
				return this.messageWindowContainer.GetContent<UIMessageWindow>();
			}
		}
		public UILogWindow LogWindow {
			get {
				return this.logWindowContainer.GetContent<UILogWindow>();
			}
		}
		public UIDirectionWindow DirectionWindow {
			get {
				return this.directionWindowContainer.GetContent<UIDirectionWindow>();
			}
		}
		public UITitleWindow TitleWindow {
			get {
				return this.titleWindowContainer.GetContent<UITitleWindow>();
			}
		}
        public UIPlayModeSettingWindow PlayModeSettingWindow {
            get {
                return this.playModeSettingWindowContainer.GetContent<UIPlayModeSettingWindow>();
            }
        }
		public UIVRPreparationWindow VRPreparationWindow {
			get {
				return this.vrPreparationWindowContainer.GetContent<UIVRPreparationWindow>();
			}
		}
		public UISwipeGuideArrow SwipeGuideArrow {
			get {
				return this.swipeGuideArrowContainer.GetContent<UISwipeGuideArrow>();
			}
		}
        public UIVRCanvas VRCanvas
        {
            get
            {
                return this.vrCanvas;
            }
        }
		public UIVRCountDownWindow VRCountDownWindow {
			get {
				return this.vrCountDownWindowContainer.GetContent<UIVRCountDownWindow>();
			}
		}

		/// <summary>
		/// Each reference is used without a null check, so every serialized field must be assigned
		/// before the engine is cleared.
		/// </summary>
		protected override void OnClear() {
			this.BackgroundCover.ResetTransition();
			this.MainCover.ResetTransition();
			this.ForegroundCover.ResetTransition();
			this.UICover.ResetTransition();
			this.Header.SetActive(false);
            this.GyroModeHeader.SetActive(false);
            this.VRModeHeader.SetActive(false);
			this.TouchScreen.RemoveAllEvents();
			this.MessageWindow.Clear();
			this.LogWindow.Clear();
			this.DirectionWindow.Clear();
			this.TitleWindow.Clear();
            this.PlayModeSettingWindow.Clear();
			this.VRPreparationWindow.Clear();
			this.VRCanvas.SetActive(false);
			this.VRCountDownWindow.Clear();
		}
	}
}
