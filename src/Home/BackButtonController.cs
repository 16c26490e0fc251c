/*
 * Positions and drives the home screen's back button. On each display change OnChangeDisplay
 * resets the button and places it for the new display's footer. It then looks up that display's
 * return target with GetBackState, clears any override and registers the Android back key.
 * SetTartget hides the whole object when the target is MY_PAGE and stores the target otherwise. A
 * click either runs ClickOverrideAction or asks HomeSceneManager to switch to the stored target,
 * and the clicked flag stays set while that switch is pending.
 */
using UnityEngine;
using TalsaRa;
using DG.Tweening;

namespace Home
{
    /// <summary>
    /// 戻るボタンに関する制御クラス
    /// </summary>
    public class BackButtonController : MonoBehaviourExtend, IHomeCommonUIBase
    {
        /// <summary>
        /// 戻るボタンフォーカスが有効時のフッターの高さ
        /// </summary>
        private static readonly float ENABLE_FOOTER_HEIGHT = 173f;

        /// <summary>
        /// 戻るボタンフォーカスが無効時のフッターの高さ
        /// </summary>
        private static readonly float DISABLE_FOOTER_HEIGHT = 63f;

        /// <summary>
        /// 戻るボタン
        /// </summary>
        [SerializeField]
        private DalnomexButtonBase backButton;

        /// <summary>
        /// ホーム戻るボタンのルートウィジェット
        /// </summary>
        [SerializeField]
        private UIWidget rootWidget;

        /// <summary>
        /// 戻り先の状態
        /// </summary>
        private HomeSceneManager.DisplayState _targetState;

        /// <summary>
        /// HomeSceneManagerのコンポーネント
        /// </summary>
        private HomeSceneManager _manager;

        /// <summary>
        /// ボタンが押下された時のフラグ
        /// </summary>
        public bool clicked { get; private set; }

        //ClickOverrideAction
        public System.Action ClickOverrideAction;

        /// <summary>
        /// ClickOverrrideActionが設定されているか
        /// </summary>
        public bool isOverrideAction
        {
            // This is true while a caller has replaced the default navigation; OnChangeDisplay
            // clears it on every display change.
            get{ return ClickOverrideAction != null; }
        }

        public float alpha
        {
            get { return rootWidget.alpha; }
            set { rootWidget.alpha = value; }
        }

        public bool IsActiveBtn
        {
            // Reflects whether SetTartget last hid or showed the object, since SetActive toggles
            // this object itself.
            get { return gameObject.activeSelf; }
        }

        /// <summary>
        /// コライダーのEnableを設定
        /// </summary>
        public bool enabledCollider
        {
            get { return backButton.enabledCollider; }
            set { backButton.enabledCollider = value; }
        }

        /// <summary>
        /// 戻り先の状態
        /// </summary>
        public HomeSceneManager.DisplayState target
        {
            get { return _targetState; }
        }

        #region Unity関連

        /// <summary>
        /// Runs once. It hides the button through SetTartget(MY_PAGE), hooks the click and finds
        /// HomeSceneManager among the parents. It then stretches the root widget to the screen size
        /// rounded up, e.g. a width of 1136.4 becomes 1137.
        /// </summary>
        protected void Start()
        {
            // フラグ初期化
            clicked = false;
            // 初期状態はmypage
            SetTartget(HomeSceneManager.DisplayState.MY_PAGE);
            backButton.onClick = _ClickAction;

            // マネージャ
            _manager = GetComponentInParent<HomeSceneManager>();
            // ルートオブジェクトの大きさをスクリーンサイズに合わせる
            rootWidget.width = Mathf.CeilToInt(ScreenManager.ScreenSize.x);
            rootWidget.height = Mathf.CeilToInt(ScreenManager.ScreenSize.y);
            rootWidget.transform.localPosition = Vector3.zero;
            // Anchors are refreshed before defaultPosition is read, so ResetPosition restores the
            // anchored position rather than the prefab's.
            backButton.widget.ResetAndUpdateAnchors();
            defaultPosition = backButton.transform.localPosition;
        }

        #endregion Unity関連

        /// <summary>
        /// This stays at zero until Start captures the anchored position.
        /// </summary>
        private Vector3 defaultPosition = Vector3.zero;
        public void ResetPosition()
        {
            rootWidget.transform.localPosition = Vector3.zero;
            // Both the root and the button are restored, which undoes SetPosition's change to y.
            backButton.transform.localPosition = defaultPosition;
        }
        
        public void OnChangeDisplay(HomeSceneManager.DisplayState next)
        {
            // Resetting first means SetPosition always starts from the anchored x and z.
            ResetPosition();
            // 最初に位置
            SetPosition(next);
            // ターゲットの設定
            SetTartget(this.GetBackState(next));
            // overrideアクション解除
            ClickOverrideAction = null;
            // alpha初期化
            alpha = 1f;

            // The key binding is registered again on every display change, using the root widget's
            // depth.
            DalnomexKeyBinding.AddAndroidBackKeyBinding(backButton.gameObject, rootWidget.depth);
        }

        public void SetTartget(HomeSceneManager.DisplayState state)
        {
            // 引数のstateが0のままの場合はMY_PAGE
            if (state == default(HomeSceneManager.DisplayState))
            {
                // The enum value 0 counts as MY_PAGE.
                state = HomeSceneManager.DisplayState.MY_PAGE;
            }

            // MY_PAGEに遷移する場合は非表示状態
            if (state == HomeSceneManager.DisplayState.MY_PAGE)
            {
                // _targetState is not updated in this branch, so it keeps the previous non-MY_PAGE
                // target while the button is hidden.
                SetActive(false);
            }
            else
            {
                // MY_PAGE以外のケースはすべて有効
                SetActive(true);
                _targetState = state;
            }
        }

        /// <summary>
        /// 現在の表示に合わせてフォーカスの位置を変える
        /// </summary>
        public void SetPosition(HomeSceneManager.DisplayState next)
        {
            // 表示状態を取得
            HomeDisplayBase display = _manager.GetDisplay(next);

            // Returns without moving the button when the manager has no display for the state,
            // which leaves the reset position.
            if (display == null)
            {
                return;
            }
            SetPosition(display.IsEnableFooter());
        }

        /// <summary>
        /// 引数の値によってフォーカスの位置を変える
        /// </summary>
        /// <param name="enableFooter"> フッターが有効か </param>
        public void SetPosition(bool enableFooter)
        {
            float halfSizeY = ScreenManager.ScreenHalfSize.y;

            if (enableFooter)
            {
                // Y is measured from the vertical centre. With a screen half-height of 568, the
                // button goes to 173 - 568 = -395 with a footer and to 63 - 568 = -505 without
                // one.
                SetPosition(BackButtonController.ENABLE_FOOTER_HEIGHT - halfSizeY);
            }
            else
            {
                SetPosition(BackButtonController.DISABLE_FOOTER_HEIGHT - halfSizeY);
            }
        }

        private void SetPosition(float y)
        {
            var position = backButton.transform.localPosition;
            position.y = y;
            // Only y changes; x and z keep their current values.
            backButton.transform.localPosition = position;
        }

        /// <summary>戻るボタンのローカル座標を返す。</summary>
        public Vector3 GetLocalPosition()
        {
            return backButton.transform.localPosition;
        }


        public Vector3 GetWorldPosition()
        {
            return backButton.transform.position;
        }

        /// <summary>
        /// フォーカスを表示/非表示する
        /// </summary>
        /// <param name="active"> 表示/非表示 </param>
        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        /// <summary>
        /// 押下処理
        /// </summary>
        private void _ClickAction()
        {
            // The flag is raised before branching, so it is set during either path.
            clicked = true;
            // 他の処理で割り込みたいケース
            if(ClickOverrideAction != null)
            {
                ClickOverrideAction();
                // The override path clears the flag as soon as the action returns.
                clicked = false;
            }
            // ターゲットページへ
            else
            {
                // The flag stays true until SwitchDisplayBlack invokes the lambda passed to it.
                _manager.SwitchDisplayBlack(_targetState, null, () => { clicked = false; });
            }
        }

        /// <summary>
        /// 戻るターゲットを取得する
        /// </summary>
        /// <param name="currentState"> 現在の状態 </param>
        /// <returns></returns>
        private HomeSceneManager.DisplayState GetBackState(HomeSceneManager.DisplayState currentState)
        {
            // Maps each display to the one the button returns to, and chains take several presses;
            // e.g. ARENA_CONFIRM goes to ARENA_RIVAL, then to ARENA. CARD_TOP is reached both from
            // ABILITY_TOP and from the card screens.
            switch (currentState)
            {
                case HomeSceneManager.DisplayState.ABILITY_TOP:
                    return HomeSceneManager.DisplayState.CARD_TOP;

                case HomeSceneManager.DisplayState.ABILITY_ENHANCE:
                case HomeSceneManager.DisplayState.ABILITY_ARCHIVE:
                case HomeSceneManager.DisplayState.ABILITY_SETUP:
                case HomeSceneManager.DisplayState.ABILITY_RESET:
                    return HomeSceneManager.DisplayState.ABILITY_TOP;

                case HomeSceneManager.DisplayState.ARENA_RIVAL:
                case HomeSceneManager.DisplayState.ARENA_REWARD:
                    return HomeSceneManager.DisplayState.ARENA;

                case HomeSceneManager.DisplayState.ARENA_CONFIRM:
                    return HomeSceneManager.DisplayState.ARENA_RIVAL;

                case HomeSceneManager.DisplayState.GACHA_ARENA:
                case HomeSceneManager.DisplayState.GACHA_RESULT:
                    return HomeSceneManager.DisplayState.GACHA;

                case HomeSceneManager.DisplayState.EXCHANGE_BANNERS:
                case HomeSceneManager.DisplayState.EXCHANGE_ITEM:
                case HomeSceneManager.DisplayState.EXCHANGE:
                    return HomeSceneManager.DisplayState.EXCHANGE_TOP;

                case HomeSceneManager.DisplayState.CHARACTER:
                    return HomeSceneManager.DisplayState.CHARACTER_LIST;

                case HomeSceneManager.DisplayState.CHARACTER_DETAIL:
                    return HomeSceneManager.DisplayState.CHARACTER;

                case HomeSceneManager.DisplayState.QUEST_SELECT:
                case HomeSceneManager.DisplayState.END_CONTENT_TOP:
                    return HomeSceneManager.DisplayState.QUEST_TOP;

                case HomeSceneManager.DisplayState.END_CONTENT_MAP:
                    return HomeSceneManager.DisplayState.END_CONTENT_TOP;

                case HomeSceneManager.DisplayState.FRIEND_SEARCH_RESULT:
                    return HomeSceneManager.DisplayState.FRIEND_TOP;

                case HomeSceneManager.DisplayState.MISSION_EVENT:
                    return HomeSceneManager.DisplayState.MISSION;

                case HomeSceneManager.DisplayState.CARD_LIST:
                case HomeSceneManager.DisplayState.CARD_ENHANCE:
                case HomeSceneManager.DisplayState.CARD_SELL:
                case HomeSceneManager.DisplayState.CARD_LIMITBREAK:
                case HomeSceneManager.DisplayState.CARD_ARCHIVE:
                case HomeSceneManager.DisplayState.CARD_DECK:
                    return HomeSceneManager.DisplayState.CARD_TOP;

                default:
                    // Every unlisted state returns to MY_PAGE, which hides the button through
                    // SetTartget.
                    return HomeSceneManager.DisplayState.MY_PAGE;
            }
        }
    }
}
