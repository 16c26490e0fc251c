/*
 * Switches between the character and card story lists. Start wires each tab button to report its
 * story type through OnSelectTab, SetActiveTab highlights one tab, and SetupNotiIcon shows a count
 * badge per tab for new stories.
 */
using UnityEngine;
using TalsaRa;

namespace Home.Storymap
{
    public class StoryListTab : MonoBehaviourExtend
    {
        [SerializeField] private StoryListTabButton _tabCharacterStory;
        [SerializeField] private StoryListTabButton _tabCardStory;

        [SerializeField] private UISprite _notiCharaIcon;
        [SerializeField] private UILabel _notiCharaLabel;
        [SerializeField] private UISprite _notiCardIcon;
        [SerializeField] private UILabel _notiCardLabel;
        
        public System.Action<GameEnum.StoryType> OnSelectTab
        {
            get;
            set;
        }

        void Start()
        {
            _tabCharacterStory.onClick = () =>
            {
                if(OnSelectTab != null)
                {
                    OnSelectTab(GameEnum.StoryType.CHARACTER);
                }
            };
            _tabCardStory.onClick = () =>
            {
                if (OnSelectTab != null)
                {
                    OnSelectTab(GameEnum.StoryType.CARD);
                }
            };
        }

        /// <summary>
        /// A count of 0 or less hides the badge; above 99 it shows 99+, so 150 displays as 99+ and
        /// 42 as 42.
        /// </summary>
        public void SetupNotiIcon(int newCharaStory, int newCardStory)
        {
            if (newCharaStory > 0)
            {
                _notiCharaLabel.text = newCharaStory <= 99 ? newCharaStory.ToString() : "99+";
                _notiCharaIcon.gameObject.SetActive(true);
            }
            else
            {
                _notiCharaIcon.gameObject.SetActive(false);
            }

            if (newCardStory > 0)
            {
                _notiCardLabel.text = newCardStory <= 99 ? newCardStory.ToString() : "99+";
                _notiCardIcon.gameObject.SetActive(true);
            }
            else
            {
                _notiCardIcon.gameObject.SetActive(false);
            }
        }

        public void SetActiveTab(GameEnum.StoryType type)
        {
            // Any type other than CARD, including OTHER, makes the character tab the active one.
            _tabCharacterStory.SetActive(type != GameEnum.StoryType.CARD);
            _tabCardStory.SetActive(type == GameEnum.StoryType.CARD);
        }
    }
}
