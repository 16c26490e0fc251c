/*
 * Shows a short help banner for the current home display and opens the full help window when its
 * button is tapped. OnChangeDisplay looks the display up in helpPaths. A hit localizes "ui.help."
 * plus the path into the label, places the banner for the display's header setting and fades it
 * in, while a miss hides the banner. The last path set is kept for the button, which also disables
 * flicking and notifies EnableDisplayAction until the help window reports that it closed.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using TalsaRa;
using DG.Tweening;

namespace Home
{
    /// <summary>
    /// 画面の状態に応じたヘルプ表示を制御するクラス
    /// </summary>
    public class DisplayHelpController : MonoBehaviourExtend
    {
        [SerializeField] private UIWidget helpModule;
        [SerializeField] private UILabel helpLabel;
        [SerializeField] private DalnomexButtonBase helpButton;

        private readonly string LOCALIZE_PREFIX = "ui.help.";
        private HomeSceneManager _manager;
        private string _currentPath;
        private Sequence _seq;
        private static readonly float ENABLE_HEADER_HEIGHT = 0;
        private static readonly float DISABLE_HEADER_HEIGHT = 61;

        /// <summary>
        /// States missing from this map, such as MY_PAGE, hide the banner. Several exchange states
        /// share one path; e.g. EXCHANGE_ITEM resolves to the label key "ui.help.menu_exchange".
        /// </summary>
        private static readonly Dictionary<HomeSceneManager.DisplayState, string> helpPaths = new Dictionary<HomeSceneManager.DisplayState, string>(){
            {HomeSceneManager.DisplayState.ARENA,                   "arena_help"},
            {HomeSceneManager.DisplayState.ARENA_REWARD,            "arena_promotion"},
            {HomeSceneManager.DisplayState.GACHA_ARENA,             "gacha_arena"},
            {HomeSceneManager.DisplayState.CARD_DECK,               "team_help"},
            {HomeSceneManager.DisplayState.CARD_LIMITBREAK,         "team_limitbreak"},
            {HomeSceneManager.DisplayState.CARD_ENHANCE,            "team_powerup"},
            {HomeSceneManager.DisplayState.CARD_SELL,               "team_bye"},
            {HomeSceneManager.DisplayState.CARD_ARCHIVE,            "team_album"},
            {HomeSceneManager.DisplayState.ABILITY_TOP,             "team_seal"},
            {HomeSceneManager.DisplayState.ABILITY_ARCHIVE,         "team_sealdown"},
            {HomeSceneManager.DisplayState.ABILITY_ENHANCE,         "team_sealup"},
            {HomeSceneManager.DisplayState.ABILITY_RESET,           "ability_reset"},
            {HomeSceneManager.DisplayState.EXCHANGE,                "menu_exchange"},
            {HomeSceneManager.DisplayState.EXCHANGE_TOP,            "menu_exchange"},
            {HomeSceneManager.DisplayState.EXCHANGE_BANNERS,        "menu_exchange"},
            {HomeSceneManager.DisplayState.EXCHANGE_ITEM,           "menu_exchange"},
            {HomeSceneManager.DisplayState.CHARACTER_LIST,          "chara_help2"},
            {HomeSceneManager.DisplayState.CHARACTER,               "chara_intimacy"},
            {HomeSceneManager.DisplayState.CHARACTER_DETAIL,        "chara_change"},
            {HomeSceneManager.DisplayState.STORY_MAP,               "chara_story"},
            {HomeSceneManager.DisplayState.PLAYBACK,                "menu_story"},
            {HomeSceneManager.DisplayState.FRIEND_TOP,              "menu_friend"},
            {HomeSceneManager.DisplayState.TRAINING_TOP,            "training_help"},
            {HomeSceneManager.DisplayState.MISSION,                 "mission_help"},
            {HomeSceneManager.DisplayState.GACHA_BOX,               "gacha_box"},
            {HomeSceneManager.DisplayState.END_CONTENT_TOP,         "ec"}
        };

        public bool enabledCollider
        {
            get { return helpButton.enabledCollider; }
            set { helpButton.enabledCollider = value; }
        }

        /// <summary>
        /// Receives false when the help window opens and true when it closes.
        /// </summary>
        public System.Action<bool> EnableDisplayAction { get; set; }

        void Start()
        {
            _manager = GetComponentInParent<HomeSceneManager>();
            helpButton.onClick = OnClickButton;
        }

        public void OnChangeDisplay(HomeSceneManager.DisplayState state)
        {
            Setup(state);
        }

        /// <summary>
        /// ヘルプウインドウ設定
        /// </summary>
        public void Setup(string path)
        {
            // This overload assumes the header is enabled, so the banner is placed at y 0.
            Setup(path, true);
        }

        public void Setup(HomeSceneManager.DisplayState state)
        {
            string path = null;
            // TryGetValue leaves path null on a miss, which the empty check below treats as no
            // help.
            helpPaths.TryGetValue(state, out path);

            if (string.IsNullOrEmpty(path))
            {
                Disable();
            }
            else
            {
                // The header placement comes from the target display itself.
                Setup(path, _manager.GetDisplay(state).IsEnableHeader());
            }
        }

        public void Setup(string path, bool enableHeaderHeight)
        {
            if (_seq != null)
            {
                // Kill(false) stops the previous fade without jumping it to its end, so a quick
                // display change does not finish the old animation first.
                _seq.Kill(false);
            }

            _currentPath = path;
            helpLabel.text = Localize.Get(LOCALIZE_PREFIX + _currentPath);

            if (enableHeaderHeight)
            {
                // An enabled header puts the banner at y 0; a disabled header moves it up to y 61.
                helpModule.transform.localPosition = new Vector3(0, ENABLE_HEADER_HEIGHT, 0);
            }
            else
            {
                helpModule.transform.localPosition = new Vector3(0, DISABLE_HEADER_HEIGHT, 0);
            }

            // Alpha is zeroed before activating so the banner does not appear at full opacity
            // before FadeIn starts.
            helpModule.alpha = 0;
            helpModule.gameObject.SetActive(true);
            _seq = DalnomexCommonAnimation.CommonTransition.FadeIn(helpModule);
            _seq.Play();
        }

        /// <summary>
        /// ヘルプウインドウ非表示
        /// </summary>
        public void Disable()
        {
            if (_seq != null)
            {
                _seq.Kill(false);
            }
            // Alpha is restored to 1 while hidden, so reactivating the module without Setup shows
            // it fully opaque.
            helpModule.alpha = 1;
            helpModule.gameObject.SetActive(false);
        }

        /// <summary>
        /// ヘルプウインドウボタンタッチ
        /// </summary>
        void OnClickButton()
        {
            // Flick input stays disabled until OnCloseWindow turns it back on.
            InputManager.Instance.flickEnable = false;

            if (EnableDisplayAction != null)
            {
                EnableDisplayAction(false);
            }

            // The window is parented to the manager's object and uses the last path from Setup;
            // Disable does not clear that path.
            if (!string.IsNullOrEmpty(_currentPath))
            {
                HelpWindow helpWindow = HelpWindow.OpenWindow(_manager.gameObject, HelpWindow.HelpCategory.DETAIL, _currentPath);
                helpWindow.OnCloseWindow = this.OnCloseWindow;
            }
        }

        /// <summary>
        /// ヘルプウインドウ閉じたとき
        /// </summary>
        void OnCloseWindow()
        {
            // Reverses both steps taken when the button was tapped.
            InputManager.Instance.flickEnable = true;

            if (EnableDisplayAction != null)
            {
                EnableDisplayAction(true);
            }
        }
    }
}
