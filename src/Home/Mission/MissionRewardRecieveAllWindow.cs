/*
 * Shows the gifts received from missions in a small common window with a single OK button that
 * closes it. Initialize must follow creation to fill the gift contents and size the window.
 */
namespace Home.Mission
{
	using UnityEngine;
	using TalsaRa;
    using Network;
    using Home.GiftBox;
	
	/// <summary>
	/// ミッションギフトウィンドウ
	/// </summary>
	public class MissionRewardRecieveAllWindow : DalnomexCommonWindowBase
	{
		private GiftReceiveContents _content;

        private const int WINDOW_HEIGHT_MARGIN = 150;
        
		/// <summary>
		/// 生成
		/// </summary>
		public static MissionRewardRecieveAllWindow Create(GameObject parent)
		{
			return Create<MissionRewardRecieveAllWindow>(parent);
		}
		
		protected override void OnAwake()
		{
			base.OnAwake();
			
			this.SetTitle(Localize.Get("giftbox.receive_window.title"))
				.AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, Close);

			_content = GiftReceiveContents.Create(gameObject);
		}

        public void Initialize(GiftOpenListInfo info)
        {
            _content.Initialize(info, GiftReceiveContents.WindowType.MISSION);
            
            // Height is the content height plus a 150 margin; 300 of content gives 450.
            this.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S, _content.ContentsHeight + WINDOW_HEIGHT_MARGIN);

            this.SetContentsAnchor(_content.gameObject);
		}
	}
}
