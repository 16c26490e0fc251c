/*
 * Switches the parts of the playback frame to match the current view, and fills the area or event
 * header. ChangePlaybackBg activates this object and sets all six border, background and
 * title-panel objects for each visible view. SetupQuestStageInfo fills the area header and
 * SetupEventStageInfo fills the event header, while ChangePlaybackBg alone decides which header is
 * visible.
 */
using TalsaRa;
using UnityEngine;

namespace Home.Playback
{
	/// <summary>
	/// プレイバック枠情報管理クラス
	/// </summary>
	public class PlayBackBg : MonoBehaviourExtend
	{
		[SerializeField] UISprite _AreaBorder			= null;
		[SerializeField] UISprite _StageBorder			= null;
		[SerializeField] UISprite _StageBackground		= null;
		[SerializeField] UIPanel _StageTitlePanel		= null;
		[SerializeField] TextureAssetLoader _AreaTexLoader	= null;
		[SerializeField] UILabel _AreaTitle				= null;
		[SerializeField] UILabel _AreaSubTitle			= null;
		[SerializeField] UISprite _EventBackground		= null;
		[SerializeField] UIPanel _EventTitlePanel		= null;
		[SerializeField] UITexture _EventTexture		= null;
		[SerializeField] UILabel _EventTerm				= null;
		[SerializeField] UISprite _EventTermBg		= null;
		[SerializeField] EventBannerHolder _eventBanners;

	/// <summary>
	/// 表示枠の変更
	/// </summary>
		public void ChangePlaybackBg( PlaybackDisplay.PlaybackView type )
		{
			// Values not listed in this switch leave every object as it was.
			switch (type)
			{
			    // Event title and main chapter views share the area border, and every stage and
			    // event panel is turned off.
			    case PlaybackDisplay.PlaybackView.PLAYBACK_EVENT_TITLE:
			    case PlaybackDisplay.PlaybackView.PLAYBACK_MAIN_CHAPTER:
			        this.gameObject.SetActive( true );
			        this._AreaBorder.gameObject.SetActive( true );
			        this._StageBorder.gameObject.SetActive( false );
			        this._StageBackground.gameObject.SetActive( false );
			        this._StageTitlePanel.gameObject.SetActive( false );
			        this._EventBackground.gameObject.SetActive( false );
			        this._EventTitlePanel.gameObject.SetActive( false );
			        break;
			    // The main episode view uses the stage border, stage background and stage title
			    // panel.
			    case PlaybackDisplay.PlaybackView.PLAYBACK_MAIN_EPISODE:
			        this.gameObject.SetActive( true );
			        this._AreaBorder.gameObject.SetActive( false );
			        this._StageBorder.gameObject.SetActive( true );
			        this._StageBackground.gameObject.SetActive( true );
			        this._StageTitlePanel.gameObject.SetActive( true );
			        this._EventBackground.gameObject.SetActive( false );
			        this._EventTitlePanel.gameObject.SetActive( false );
			        break;
			    // The event episode view keeps the stage border but uses the event background and
			    // event title panel instead of the stage ones.
			    case PlaybackDisplay.PlaybackView.PLAYBACK_EVENT_EPISODE:
			        this.gameObject.SetActive( true );
			        this._AreaBorder.gameObject.SetActive( false );
			        this._StageBorder.gameObject.SetActive( true );
			        this._StageBackground.gameObject.SetActive( false );
			        this._StageTitlePanel.gameObject.SetActive( false );
					this._EventBackground.gameObject.SetActive( true );
			        this._EventTitlePanel.gameObject.SetActive( true );
			        break;
			    // Only this object is deactivated, and the child states are kept. Each visible
			    // case sets all six children again.
			    case PlaybackDisplay.PlaybackView.PLAYBACK_NONE:
			    case PlaybackDisplay.PlaybackView.PLAYBACK_TOP:
			        this.gameObject.SetActive( false );
			        break;
		    }
		}

		public void SetupQuestStageInfo(string title, string subTitle, string imgPath )
		{
			// No load callback is passed, so the texture is not hidden while it loads, unlike the
			// list cells.
			this._AreaTexLoader.LoadAsset(imgPath, null);

			this._AreaTitle.text    = title;
			this._AreaSubTitle.text = subTitle;
		}

		public void SetupEventStageInfo( string imgPath, string termStr, bool isTower )
		{
			// The banner texture comes back through a callback. The term background alpha is 0.6
			// for non-tower events and 0 for tower events.
			this._eventBanners.GetBannerTexture2D(imgPath,	(tex2d)=>
																{
																	this._EventTexture.mainTexture	= tex2d;
																});
			this._EventTerm.text			= termStr;
			this._EventTermBg.alpha	= (isTower == false) ? 0.6f : 0f;
		}
	}
}
