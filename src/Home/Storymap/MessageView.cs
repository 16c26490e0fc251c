/*
 * Shows a message panel for the story lists, with an optional help button. SetMessage picks the
 * text for the given MessageType and whether the help part is visible, or hides the whole panel,
 * then re-lays out the help widgets. OnClickHelpButton only writes the callback through to the
 * help button.
 */
using UnityEngine;
using TalsaRa;
using Network;
using Dalnomex.Api;
using System;

namespace Home.Storymap
{
    public class MessageView : MonoBehaviourExtend
    {
        [SerializeField] private UILabel _messageText;
        [SerializeField] private DalnomexButtonBase _helpView;
        [SerializeField] private UILabel _helpText;
        [SerializeField] private UISprite _helpIcon;

        /// <summary>
        /// Write-only; does nothing when no help button is assigned.
        /// </summary>
        public Action OnClickHelpButton
        {
            set
            {
                if (_helpView != null)
                {
                    _helpView.onClick = value;
                }
            }
        }

        public enum MessageType
        {
            NONE = 0,
            INVISIBLE,
            NO_CHARA_STORY,
            NO_CARD_STORY,
            NO_CHARA_NEW_STORY,
            NO_CARD_NEW_STORY,
        }

        /// <summary>
        /// NONE and INVISIBLE both hide the panel, INVISIBLE through the default branch; only the
        /// card variants show the help button and text.
        /// </summary>
        public void SetMessage(MessageType type)
        {
            switch (type)
            {
                case MessageType.NONE:
                    {
                        gameObject.SetActive(false);
                    }
                    break;
                case MessageType.NO_CHARA_STORY:
                    {
                        _messageText.text = Localize.Get("storymap.cardlist.error_no_card");
                        _helpView.gameObject.SetActive(false);
                        gameObject.SetActive(true);
                    }
                    break;
                case MessageType.NO_CARD_STORY:
                    {
                        _messageText.text = Localize.Get("storymap.cardlist.error_no_card");
                        _helpText.text = Localize.Get("storymap.cardlist.help_no_card");
                        _helpView.gameObject.SetActive(true);
                        gameObject.SetActive(true);
                    }
                    break;
                case MessageType.NO_CHARA_NEW_STORY:
                    {
                        _messageText.text = Localize.Get("storymap.mainlist.error_no_newepisode");
                        _helpView.gameObject.SetActive(false);
                        gameObject.SetActive(true);
                    }
                    break;
                case MessageType.NO_CARD_NEW_STORY:
                    {
                        _messageText.text = Localize.Get("storymap.cardlist.error_no_newcard");
                        _helpText.text = Localize.Get("storymap.cardlist.help_no_card");
                        _helpView.gameObject.SetActive(true);
                        gameObject.SetActive(true);
                    }
                    break;
                default:
                    {
                        gameObject.SetActive(false);
                    }
                    break;
            }

            // Runs for every type, including the ones that hide the panel, so help widgets are
            // resized and re-anchored each time.
            _helpText.MakePixelPerfect();
            _helpIcon.MakePixelPerfect();
            _helpView.widget.ResetAndUpdateAnchors();
        }
    }
}
