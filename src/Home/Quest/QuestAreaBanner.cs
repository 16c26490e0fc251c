/*
 * Shows one quest-area banner. Setup routes clicks to a callback supplied by the caller and shows
 * an event term label when the banner links to an event with a nonzero start or end. It then
 * downloads the image and reports completion. The click collider stays off until a caller sets
 * enableCollider. The component owns the downloaded texture: each new texture destroys the
 * previous one, and EndTask stops a running download and destroys the current texture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using TalsaRa;
using GameEnum;
using Network;

namespace Home.Quest
{
    // クエスト周回画面のバナーを表示するクラス
    public class QuestAreaBanner : MonoBehaviourExtend
    {
        [SerializeField] UIWidget container;
        [SerializeField] DalnomexButtonBase button;
        [SerializeField] UITexture texWidget;
        [SerializeField] UISprite buttonIcon;
        [SerializeField] GameObject termObject;
        [SerializeField] UILabel termLabel;
        /// <summary>
        /// Zero-padded, minute precision format used for both ends of the term label.
        /// </summary>
        readonly string TIME_FORMAT = "yyyy/MM/dd HH:mm";
        Texture2D tex;
        QuestAreaBannerInfo bannerInfo;
        Action<QuestAreaBannerLinkInfo> buttonCallback;
        /// <summary>
        /// Kept so EndTask can stop the image load while it is still running.
        /// </summary>
        Coroutine downloadCoroutine;

        void Start()
        {
            Vector2 screenSize = ScreenManager.ScreenSize;
            // Stretches the banner container to the full screen width, truncated to an int.
            this.container.width = (int)screenSize.x;
        }

        /// <summary>
        /// Setting this also shows or hides the button icon, so the icon appears only when the
        /// banner can be clicked.
        /// </summary>
        public bool enableCollider
        {
            get { return this.button.enabledCollider; }
            set
            {
                this.button.enabledCollider = value;
                this.buttonIcon.enabled = value;
            }
        }

        public IEnumerator Setup(QuestAreaBannerInfo banner, Action<QuestAreaBannerLinkInfo> buttonCallback, Action downloadCallback)
        {
            button.onClick = OnButtonClick;
            this.bannerInfo = banner;
            this.buttonCallback = buttonCallback;
            // フリック判定の為に最初は無効化しておく
            this.enableCollider = false;

            // The term stays null, which hides the label, unless the link is in the EVENT category
            // with a non-empty eventId and its summary has a term. A term whose start and end are
            // both 0 is treated as no term.
            Network.EventTermInfo term = null;
            if( bannerInfo.link != null &&
                bannerInfo.link.category == BannerCategory.EVENT && 
                !string.IsNullOrEmpty(bannerInfo.link.eventId) )
            {
                var eventSummary = DalnomexDataManager.GetEventSummary(bannerInfo.link.eventId);
                if(eventSummary != null && eventSummary.term != null)
                {
                    if( eventSummary.term.start != 0 ||
                        eventSummary.term.end != 0 )
                    {
                        term = eventSummary.term;
                    }
                }
            }
            this.SetBannerTerm(term);

            // Setup waits for the load coroutine, which hands its texture to _UpdateBannerTexture.
            // downloadCallback runs only after that.
            yield return downloadCoroutine = StartCoroutine(DalnomexBannerUtility.LoadImage(banner.imagePath, _UpdateBannerTexture));
            if (downloadCallback != null)
            {
                downloadCallback();
            }
        }

        void SetBannerTerm(Network.EventTermInfo term )
        {
            if( term == null )
            {
                this.termObject.SetActive(false);
                return;
            }
            string start = string.Empty;
            string end = string.Empty;
            // A zero timestamp means unset, so that side stays an empty string in the localized
            // text.
            if( term.start != 0 )
            {
                start = TalsaRa.TimeUtility.ChangeDateTimeToString(TIME_FORMAT,
                TimeUtility.ConvertUnixToJST(term.start));
            }
            if( term.end != 0 )
            {
                end = TalsaRa.TimeUtility.ChangeDateTimeToString(TIME_FORMAT,
                TimeUtility.ConvertUnixToJST(term.end));
            }
            
            this.termLabel.text = Localize.Get( "home.quest_area.banner.term", start, end );
            this.termLabel.MakePixelPerfect();
            // The label gets a fixed x offset of 50 after MakePixelPerfect has resized it.
            this.termLabel.transform.localPosition = new Vector3( 50.0f, 0.0f, 0.0f );
        }
        
        private void OnButtonClick()
        {
            if (buttonCallback != null)
            {
                // Passes bannerInfo.link, which may be null because Setup allows a banner without
                // a link.
                buttonCallback(bannerInfo.link);
            }
        }

        void _UpdateBannerTexture(Texture2D texture, bool success)
        {
            // Destroys the previous texture before the new one replaces it, so repeated loads do
            // not pile up textures.
            if (tex != null)
            {
                Destroy(tex);
            }

            tex = texture;
            texWidget.mainTexture = tex;
        }

        public void EndTask()
        {
            if (downloadCoroutine != null)
            {
                StopCoroutine(downloadCoroutine);
                downloadCoroutine = null;
            }

            if (tex != null)
            {
                Destroy(tex);
            }
        }
    }
}
