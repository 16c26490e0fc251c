/*
 * Drives one menu icon on the my page. Init sets the icon type, the target display, the badge
 * count, optional story data and a display parameter, then chooses the sprite. The sprite comes
 * from a fixed name table, or from the story atlas for story icons that have data. A tap maps the
 * type to a HomeSceneManager display state or to a story flow. The badge shows a number capped at
 * "99+", or an exclamation mark.
 */
using System;
using System.Collections.Generic;
using TalsaRa;
using DG.Tweening;
using UnityEngine;

namespace Home.Mypage
{
    /// <summary>
    /// メニューアイコンクラス
    /// </summary>
    public class MypageDisplayIcon : DalnomexButtonBase
    {
        //=========================================================
        // public enum 宣言
        //=========================================================

        /// <summary>
        /// アイコン用タイプ
        /// </summary>
        public enum IconType
        {
            NONE = 0,
            TRANING = 1,
            MISSION = 2,
            GIFT = 3,
            FRIEND = 4,
            FORCE_STORY = 5,
            BEGINNER_MISSION = 6, // 初心者ミッション
            EVENT_MISSION = 7, // イベントミッション
            CHOICE_STORY = 8,
        }

        //=========================================================
        // private 変数宣言
        //=========================================================

        private Dictionary<IconType, string> _spriteName = new Dictionary<IconType, string>() {
            {IconType.TRANING     , "img_ui_icon_traning"},
            {IconType.MISSION     , "img_ui_icon_mission"},
            {IconType.GIFT        , "img_ui_icon_gift"},
            {IconType.FRIEND      , "img_ui_icon_friend"},
            {IconType.BEGINNER_MISSION      , "img_ui_icon_mission_beginner"},
            {IconType.EVENT_MISSION      , "img_ui_icon_mission_startdash"}
        };

        /// <summary>
        /// The type is serialized so that icons placed in the scene work without Init, and Init
        /// overwrites it.
        /// </summary>
        [SerializeField]
        private IconType _type;
        [SerializeField]
        private MypageDisplay _disp;

        [SerializeField]
        private UISprite _badgeSprite;
        [SerializeField]
        private UILabel _badgeNumLabel;

        /// <summary>
        /// This atlas replaces the sprite's atlas only for FORCE_STORY and CHOICE_STORY icons that
        /// receive data.
        /// </summary>
        [SerializeField]
        private UIAtlas _forceStoryIconAtlas;

        /// <summary>
        /// The data is null unless Init was given it, and a CHOICE_STORY click reads _data.isNew
        /// and _data.id.
        /// </summary>
        private MypageDisplayIconData _data;

        private UISprite _iconSprite;

        /// <summary>
        /// This parameter is passed through unchanged to ChangeDisplay for the GIFT, FRIEND,
        /// MISSION and TRANING types.
        /// </summary>
        private IDisplayChangeParameter _param = null;

        public IconType iconType
        {
            get { return _type; }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected override void OnAwake()
        {
            _iconSprite = GetComponent<UISprite>();
        }

        /// <summary>
        /// クリック時の処理
        /// </summary>
        protected override void OnClickPreTask()
        {
            // NONE, BEGINNER_MISSION and EVENT_MISSION have no case here, so a tap on them does
            // nothing unless a subclass overrides this method.
            switch (_type)
            {
                case IconType.GIFT:
                    _disp.ChangeDisplay(HomeSceneManager.DisplayState.GIFT_BOX, _param);
                    break;
                case IconType.FRIEND:
                    _disp.ChangeDisplay(HomeSceneManager.DisplayState.FRIEND_TOP, _param);
                    break;
                case IconType.MISSION:
                    _disp.ChangeDisplay(HomeSceneManager.DisplayState.MISSION, _param);
                    break;
                case IconType.TRANING:
                    _disp.ChangeDisplay(HomeSceneManager.DisplayState.TRAINING_TOP, _param);
                    break;
                case IconType.FORCE_STORY:
                    PlayForceStory();
                    break;
                case IconType.CHOICE_STORY:
                    // A new choice story first opens a selection window, and a story that has been
                    // seen plays directly.
                    if (_data.isNew)
                    {
                        _disp.CreateChoiceStoryWindow(_data.id);
                    }
                    else
                    {
                        _disp.PlayChoiceStory(_data.id, true);
                    }
                    break;
                default:
                    break;
            }
        }

        private void PlayForceStory()
        {
            // Nothing starts without data, with an empty id, or when the force-story data reports
            // the story is outside its term.
            if (_data == null
                || string.IsNullOrEmpty(_data.id)
                || !DalnomexDataManager.GetForceStory().IsInTerm(_data.id))
            {
                return;
            }
            // The story is fetched by id. If the content is non-empty, the story view opens and
            // returns to MY_PAGE when the script ends. The callback returns true whether or not
            // content arrived.
            new Network.StoryStartForceConnection(_data.id, dto =>
            {
                if (dto != null && !string.IsNullOrEmpty(dto.content))
                {
                    ScriptDisplayParameter disp = new ScriptDisplayParameter();
                    disp.Type = GameEnum.StoryType.OTHER;
                    disp.ScriptText = dto.content;
                    disp.OnScriptEnd = (b) =>
                    {
                        _disp.ChangeDisplay(HomeSceneManager.DisplayState.MY_PAGE, null);
                    };
                    _disp.ChangeDisplay(HomeSceneManager.DisplayState.STORY_VIEW, disp);

                }
                return true;
            });
        }

        #region public メソッド

        /// <summary>
        /// イネーブル化
        /// </summary>
        public override void Enabled()
        {
            base.Enabled();
            _iconSprite.color = Color.white;
        }

        /// <summary>
        /// ディスイネーブル化
        /// </summary>
        public override void Disable()
        {
            base.Disable();
            _iconSprite.color = Color.gray;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="type"> アイコンタイプ</param>
        /// <param name="disp"> </param>
        public void Init(IconType type, MypageDisplay disp, int badgeNumber = 0, MypageDisplayIconData data = null, IDisplayChangeParameter param = null)
        {
            _type = type;
            _disp = disp;
            _data = data;
            _param = param;
            SetBadgeNumber(badgeNumber);
            // Story icons that have data take their sprite from the story type. Every other case
            // looks up _spriteName, which has no entry for NONE, FORCE_STORY or CHOICE_STORY, so
            // those throw KeyNotFoundException when they arrive without data.
            if ((type == IconType.FORCE_STORY || type == IconType.CHOICE_STORY) && data != null)
            {
                _iconSprite.atlas = _forceStoryIconAtlas;
                _iconSprite.spriteName = GameEnumExtend.GetSpriteName(data.type);
            }
            else
            {
                _iconSprite.spriteName = _spriteName[type];
            }
        }

        public void SetBadgeNumber(int badgeNumber)
        {
            // Both badge objects must be assigned, otherwise the badge is left untouched.
            if (_badgeNumLabel != null && _badgeSprite != null)
            {
                // A count of 0 or less hides the badge, 5 shows "5", and 100 or more shows "99+".
                if (badgeNumber > 0)
                {
                    var badgeStr = badgeNumber.ToString();
                    if (badgeNumber >= 100)
                    {
                        badgeStr = "99+";
                    }
                    _badgeNumLabel.text = badgeStr;
                    _badgeNumLabel.gameObject.SetActive(true);
                    _badgeSprite.gameObject.SetActive(true);
                }
                else
                {
                    _badgeNumLabel.gameObject.SetActive(false);
                    _badgeSprite.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// This sets the label font size to 20, and SetBadgeNumber does not restore the size, so a
        /// later number keeps size 20.
        /// </summary>
        public void SetExclamationBadge()
        {
            _badgeNumLabel.text = "!";
            _badgeNumLabel.fontSize = 20;
            _badgeNumLabel.gameObject.SetActive(true);
            _badgeSprite.gameObject.SetActive(true);
        }

        #endregion
    }

    /// <summary>
    /// Holds the story id used for the term check and for playback, the story type that selects the
    /// sprite, and isNew, which chooses between the selection window and direct play.
    /// </summary>
    public class MypageDisplayIconData
    {
        public string id;
        public GameEnum.ForceStoryType type;
        public bool isNew;

        public MypageDisplayIconData(string id, GameEnum.ForceStoryType type, bool isNew = false)
        {
            this.id = id;
            this.type = type;
            this.isNew = isNew;
        }
    }
}
