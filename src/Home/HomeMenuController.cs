/*
 * Runs the home menu button. A click turns off flicking, reports false through EnableDisplayAction
 * and opens a HomeMenuWindow; its close action restores both. The button's vertical position
 * depends on whether the current display enables the header, and notification counts per type are
 * passed to the window when it is built.
 */
using UnityEngine;
using TalsaRa;
using System.Collections.Generic;

namespace Home
{
	public class HomeMenuController : MonoBehaviourExtend, IHomeCommonUIBase
	{
		public enum NotiType
		{
			GIFT,
			FRIEND
		}

		[SerializeField]
		private DalnomexButtonBase			menuButton;

		[SerializeField]
		private UIWidget				rootWidget;

		/// <summary>
		/// Y used by GetYPosition: 0 when the display enables the header, 64 when it does not or
		/// when no display is found.
		/// </summary>
		private static readonly float ENABLE_FOOTER_HEIGHT		= 0.0f;
		private static readonly float DISABLE_FOOTER_HEIGHT		= 64.0f;

		private HomeSceneManager _manager = null;
		/// <summary>
		/// Found among the parents on first use, then cached.
		/// </summary>
		protected HomeSceneManager manager
		{
			get
			{
				if ( this._manager == null )
				{
					this._manager = this.GetComponentInParent<HomeSceneManager>();
				}

				return this._manager;
			}
		}

		public bool enabledCollider
		{
			get { return this.menuButton.enabledCollider; }
			set { this.menuButton.enabledCollider = value; }
		}

		public float alpha
		{
			get { return this.rootWidget.alpha; }
			set { this.rootWidget.alpha = value; }
		}


		// 連携各所に通知をする
		public System.Action<bool> EnableDisplayAction
		{
			get;
			set;
		}

		private HomeMenuWindow popup;

		public Dictionary<NotiType, int> notiCountList = new Dictionary<NotiType, int>();

		//----------- method -----------
		private void Start() 
		{
			this.menuButton.onClick = this.CreateMenu;
		}

		private float GetYPosition( HomeSceneManager.DisplayState state )
		{
			HomeDisplayBase display = this.manager.GetDisplay(state);

			if( display != null && display.IsEnableHeader() )
			{
				return ENABLE_FOOTER_HEIGHT;
			}
			else
			{
				return DISABLE_FOOTER_HEIGHT;
			}
		}
		
		public void ResetPosition()
		{
			this.rootWidget.transform.localPosition = Vector3.zero;
		}

		/// <summary>
		/// Closes any open menu window before moving to the new display's position.
		/// </summary>
		public void OnChangeDisplay( HomeSceneManager.DisplayState state )
		{
			if (popup != null)
			{
				popup.Close();
				popup = null;
			}
			this.SetPosition(GetYPosition(state));
		}

		public void SetPosition(float y)
		{
			this.rootWidget.transform.localPosition = new Vector3(rootWidget.transform.localPosition.x, y, 0.0f);
		}

		public void SetActive(bool active)
		{
			this.menuButton.gameObject.SetActive(active);
		}

		private void CreateMenu()
		{
			MonoBehaviourSingleton<InputManager>.Instance.flickEnable = false;

			if( this.EnableDisplayAction != null )
			{
				this.EnableDisplayAction( false );
			}

			// The window is parented to the manager's object; its close button closes it and
			// clears popup.
			popup = HomeMenuWindow.Create( this.manager.gameObject, this.manager, notiCountList );
			popup.OnCloseAction = this.OnCloseWindow;
			popup.AddWindowButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, () => {
				popup.Close();
				popup = null;
			});

            popup.Open();
		}

		private void OnCloseWindow(){
			MonoBehaviourSingleton<InputManager>.Instance.flickEnable = true;
			if( this.EnableDisplayAction != null )
			{
				this.EnableDisplayAction( true );
			}
		}

		/// <summary>
		/// Adds the count for that type or overwrites an existing one.
		/// </summary>
		public void UpdateNotiCount(NotiType type, int count)
		{
			this.notiCountList[type] = count;
		}
	}
}
