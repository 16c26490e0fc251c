/*
 * One tab button of a tab bar. Start subscribes _OnClick to the button, and a click runs callback
 * only when the tab is not already selected and the linked QuestAreaContent is not busy. SetStatus
 * stores the selection and restyles the sprite through UpdateContent.
 */
using System;
using UnityEngine;

namespace Home.Quest
{
	public class QuestAreaTab : MonoBehaviour 
	{
		/// <summary>
		/// The active tab draws above inactive ones (depth 3 against 1) and is taller: top anchor 0
		/// against -4, bottom -42 against -40.
		/// </summary>
		private const int DEPTH_ACTIVE = 3;
		private const int DEPTH_INACTIVE = 1;
		private const int TOP_MARGIN_ACTIVE = 0;
		private const int TOP_MARGIN_INACTIVE = -4;
		private const int BOTTOM_MARGIN_ACTIVE = -42;
		private const int BOTTOM_MARGIN_INACTIVE = -40;

		[SerializeField] private QuestAreaContent display;
		[SerializeField] private UIEventListener button;
		[SerializeField] private UISprite sprite;
		[SerializeField] private BoxCollider boxCollider;
		public BoxCollider tabCollider
		{
			get{ return boxCollider;}
		}

		/// <summary>
		/// Set by the owner; when it is null a click does nothing.
		/// </summary>
		public Action callback = null;
		private bool _status = false;
		private readonly string TAB_ACTIVE = "btn_sub_tab_active_outer";
		private readonly string TAB_INACTIVE = "btn_sub_tab_inactive_outer";

		private void Start()
		{
			button.onClick += _OnClick;
		}

		public void _OnClick(GameObject obj)
		{
			//選択中または処理中
			if( _status || display.busy )
			{
				return;
			}
			
			if (callback != null) {
				callback ();
			}
		}
        
        public void SetStatus(bool status)
        {
            _status = status;
            
            //タブレイアウトの更新
            UpdateContent();
        }
        
        public void UpdateContent()
        {
			if( _status )
			{
				//選択状態
				sprite.depth = DEPTH_ACTIVE;
				sprite.spriteName = TAB_ACTIVE;
				sprite.topAnchor.absolute = TOP_MARGIN_ACTIVE;
				sprite.bottomAnchor.absolute = BOTTOM_MARGIN_ACTIVE;
			}else{
				//非選択状態
				sprite.depth = DEPTH_INACTIVE;
				sprite.spriteName = TAB_INACTIVE;
				sprite.topAnchor.absolute = TOP_MARGIN_INACTIVE;
				sprite.bottomAnchor.absolute = BOTTOM_MARGIN_INACTIVE;
			}
		}
	}
}
