/*
 * Runs the pre-battle setup screen by switching between content panels kept in a map keyed by
 * SelectState. SetDisplayConfig fills that map, and the sealed Home lifecycle hooks then call the
 * virtual hooks in a fixed order: config, enable start, setup of the starting panel, enable
 * complete, then disable. Each Select method stores the chosen area, stage, difficulty, deck or
 * supporter and runs _ChangeContent. _ChangeContent locks input with isSwitchable, plays the hide
 * sequence of the current panel and then the show sequence of the target. Before moving to card
 * detail, deck edit, profile or a story, the current selections are packed into a
 * BattleSettingParameter so the screen can be restored on return. _ExecuteBattle sends the quest
 * start request, plays a start voice and changes to the game scene.
 */
using TalsaRa;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Home.Card;
using Home.CardDetail;
using Home.Profile;
using Dalnomex.Api;
using Network;



namespace Home.BattleSetting
{
    /// <summary>
    /// バトル前セッティング画面の元実装。
    /// エリア、ステージ、ステージ詳細、デッキ、ランキング、報酬の切り替えの実装クラス。
    /// </summary>
    public class BattleSettingDisplayBase : HomeDisplayBase
    {
        /// <summary>
        /// Scrolling list host. Its ScrollEnable is switched on enable, on disable and by
        /// SetEnableInputAction, and listAreaPanel caches its UIPanel.
        /// </summary>
        [SerializeField]
        protected ListDragArea listDragArea;

        /// <summary>
        /// Source of the real list cells that GetRealCells reads, either every cell or only the
        /// rows in view.
        /// </summary>
        [SerializeField]
        protected ListDragObject listDragObject;

        /// <summary>
        /// Optional. OnStart checks it for null before hiding it, and GetNotiController returns it
        /// as it is, which may be null.
        /// </summary>
        [SerializeField]
        protected NothingNotiController nothingNotiController;

        /// <summary>
        /// Hidden at the start of every enable, so no popup left from an earlier visit stays on
        /// screen.
        /// </summary>
        [SerializeField]
        protected SkillDetailPopup _skillPopup;

        /// <summary>
        /// Optional tab list. It is cleared and deactivated on enable and cleared again on disable
        /// complete, and both steps skip it when it is null.
        /// </summary>
        [SerializeField]
        protected ScrollListTab scrollTab;

        /// <summary>
        /// Parent the supporter cell is attached under. When it is null, SetSupporterCell does
        /// nothing and GetSupporterSequence adds no tween.
        /// </summary>
        [SerializeField]
        protected Transform suppoterInfoTarget;

        /// <summary>サポーター情報セル</summary>
        protected DeckMemberModule suppoterInfoCell;

        // アニメーションなどを持ったベースのリストをセットアップするためのパネルを持っておく
        private UIPanel _listAreaPanel;

        // 各画面の実装オブジェクト
        protected Dictionary<SelectState, BattleSettingContentBase> _contents;

        // ステージ報酬
        protected RewardDto storyRewards;

        // サポーター選択(sort)
        private static readonly List<SupporterSortDelegate> SUPPORTER_SORT_LIST = new List<SupporterSortDelegate>() { CompareByRank, CompareByTime };

        /// <summary>
        /// Comparer shape used by the entries of SUPPORTER_SORT_LIST. As with List.Sort, a negative
        /// result puts a before b.
        /// </summary>
        private delegate int SupporterSortDelegate(SupporterInfo a, SupporterInfo b);

        // 接続中フラグ
        protected bool isConnecting;
        // コンテンツのステート変更が可能かどうか
        protected bool isSwitchable;

        // ドラッグ用エリア
        public ListDragArea listArea { get { return listDragArea; } }

        // つかんで動かす対象
        public ListDragObject listObject { get { return listDragObject; } }

        /// <summary>
        /// リスト全体のパネルを返す
        /// </summary>
        public UIPanel listAreaPanel
        {
            get
            {
                // Fetches the UIPanel from listArea on first access and caches it. Unity's
                // overloaded null check also treats a destroyed panel as null, so a destroyed
                // panel is fetched again.
                if (_listAreaPanel == null)
                {
                    _listAreaPanel = listArea.GetComponent<UIPanel>();
                }
                return _listAreaPanel;
            }
        }

        // スキルポップアップ
        public SkillDetailPopup skillPopup { get { return this._skillPopup; } }

        // スクロールタブリスト
        public ScrollListTab scrollTabList { get { return this.scrollTab; } }

        // マネージャ
        public HomeSceneManager homeManager { get { return manager; } }

        // 現在のステート
        public SelectState currentState { get; protected set; }

        // セットするディスプレイステート
        protected virtual HomeSceneManager.DisplayState displayState { get { return HomeSceneManager.DisplayState.NONE; } }
        // バトルタイプ
        protected virtual GameEnum.BattleType battleType { get { return GameEnum.BattleType.STORY; } }
        // バトル開始時のボイス
        protected virtual string battleStartVoice { get { return string.Empty; } }

        // 選択したエリアがあるかどうか
        public bool hasAreaSelected { get; protected set; }
        // 選択したエリアID
        public string selectedAreaId { get; protected set; }
        // 選択したステージID
        public string selectedStageId { get; protected set; }
        // 選択したステージdifficulty
        public GameEnum.Difficulty selectedDifficulty { get; protected set; }
        // 選択したユーザーデッキ
        public GameEnum.DeckType? selectedUserDeck { get; protected set; }
        // 選択したサポーター
        public SupporterInfo selectedSupporter { get; protected set; }
        // 勝利デッキ
        public WinnerDeckParam selectedWinnerDeck { get; protected set; }
        // サポーター一覧
        public List<SupporterInfo> supporters { get; protected set; }
        // 現在の報酬ランキング順位
        public int totalRank { get; protected set; }
        // 現在の報酬ランキング得点
        public int totalScore { get; protected set; }
        // 現在の報酬ランキング参加者
        public int totalCount { get; protected set; }
        // タブのランキング順位
        public List<int> rankTabs { get; protected set; }
        // 戻るボタンの種類
        public ReturnType returnType { get; protected set; }

        // バトル前準備ベースクラスで実装するDisplayConfig設定
        protected virtual void SetDisplayConfig()
        {
            // Creates the empty content map. OnStart iterates it right after this returns, so an
            // override that skips this base call must create _contents itself or the loop throws a
            // NullReferenceException.
            _contents = new Dictionary<SelectState, BattleSettingContentBase>();
        }
        // バトルセッティング画面のスタート処理
        protected virtual void BattleSettingOnStart()
        {
        }
        // バトルセッティング画面有効化時のパラメータ取得処理
        protected virtual void GetDisplayParams()
        {
            // Default reset for a fresh visit: start on the area list with nothing chosen, NORMAL
            // difficulty, and the deck the data manager reports as current. Overrides can replace
            // any of these values.
            currentState = SelectState.AREA;
            returnType = ReturnType.NONE;
            hasAreaSelected = false;
            selectedAreaId = null;
            selectedStageId = null;
            selectedDifficulty = GameEnum.Difficulty.NORMAL;
            selectedUserDeck = DalnomexDataManager.CurrentUserDeck;
            selectedSupporter = null;
            supporters = new List<SupporterInfo>();
        }
        // バトルセッティング画面有効化開始処理
        protected virtual IEnumerator BattleSettingEnableStart()
        {
            // The default hook does nothing. The enable coroutine still waits on it before
            // building the panels, so a subclass can load data here first.
            yield break;
        }
        // バトルセッティング画面有効化処理
        protected virtual void BattleSettingEnableComplete()
        {
        }
        // バトルセッティング画面無効化開始処理
        protected virtual IEnumerator BattleSettingDisableStart()
        {
            yield break;
        }
        // バトルセッティング画面無効化完了処理
        protected virtual void BattleSettingDisableComplete()
        {
        }

        public override void SetEnableInputAction(bool enable)
        {
            // The content lock is the inverse of enable. Passing true unlocks the current panel
            // (lock false), and passing false locks it (lock true).
            bool defaultLockState = true;
            // リスト表示部分の入力を設定
            listArea.ScrollEnable = enable;

            BattleSettingContentBase content;
            // TryGetValue is used instead of the indexer, so a currentState with no registered
            // panel only skips the lock step rather than throwing.
            if(_contents.TryGetValue(currentState, out content))
            {
                content.SetContentLock(enable != defaultLockState);
            }
        }
        // コンテンツ変更時のイベントを処理
        protected virtual void OnContentChange(SelectState target) { }

        /// <summary>
        /// Runs once at registration. It builds the content map, registers for displayState, hides
        /// every panel, calls the subclass start hook, and deactivates the display until it is
        /// entered.
        /// </summary>
        public sealed override void OnStart()
        {
            SetDisplayConfig();
            RegisterScene(displayState);

            // 各コンテンツの非表示化
            foreach (var content in _contents)
            {
                content.Value.MoveContent(false);
            }
            listArea.centerAlignmentIfFit = true;
            if (nothingNotiController != null)
            {
                nothingNotiController.SetStatus(false);
            }
            BattleSettingOnStart();
            SetActive(false);
        }
        // Home画面有効化の開始処理
        protected sealed override IEnumerator OnHomeEnableStartCoroutine()
        {
            // Blocks content switches and the back button for the whole enable sequence.
            // OnHomeEnableComplete lifts both.
            isSwitchable = false;
            manager.ui.backButton.enabledCollider = false;

            // ボタンの入力を無効化
            listArea.ScrollEnable = false;

            // ポップアップの非表示化
            skillPopup.Hide();

            // リストの表示不要部分をクリア
            listDragArea.ListClear();

            // 別のボタンに有効化したいときはonHomeEnableで適宜有効化する
            if (scrollTabList != null)
            {
                scrollTabList.ClearTabList();
                scrollTabList.gameObject.SetActive(false);
            }

            // 一旦UIのタイトルはなしにしておく
            manager.ui.title.alpha = 0f;

            isConnecting = false;

            // The base GetDisplayParams sets these same values again. Setting them here means an
            // override that does not call base still starts from AREA with no return type.
            currentState = SelectState.AREA;

            returnType = ReturnType.NONE;

            // 必要なステートの初期化
            GetDisplayParams();
            // The panel loop below reads currentState after this hook runs. A subclass that sets
            // another state in GetDisplayParams or BattleSettingEnableStart therefore opens on
            // that panel instead of the area list.
            yield return StartCoroutine(BattleSettingEnableStart());

            // 各コンテンツの初期化
            foreach (var content in _contents)
            {
                // Every panel is locked first. Only the starting panel is unlocked later, in
                // OnHomeEnableComplete.
                content.Value.SetContentLock(true); // コンテンツモードをロック
                if (content.Key == currentState)
                {
                    // 表示に合わせて開く
                    content.Value.MoveContent(true);
                    // Only the starting panel runs SetupStart and SetupComplete here, and it
                    // finishes before the loop moves on. The other panels are set up when
                    // _ChangeContent moves to them.
                    yield return StartCoroutine(content.Value.SetupStart());
                    content.Value.SetupComplete();

                    // Back button and common menu visibility follow the flags of the starting
                    // panel.
                    manager.ui.backButton.SetActive(content.Value.enableBackButton);
                    manager.ui.menu.SetActive(content.Value.enableCommonMenu);
                }
                else
                {
                    // Disables the UIPanel of each hidden panel so it draws nothing while the home
                    // UI is applied.
                    content.Value.panel.enabled = false; // HomeUI適用のためパネルを非表示化

                    // 表示しないときは閉じて置く
                    content.Value.MoveContent(false);
                }
            }
            // 閉じている扉を開けるアニメーション
            BattleSettingContentBase firstContent = _contents[currentState];
            // The indexer requires the starting state to have a registered panel, or it throws
            // KeyNotFoundException.
            Sequence showSeq = firstContent.GetContentShowSequence();
            // Delays the show sequence by 0.6 seconds. The sequence is started but not awaited, so
            // this coroutine finishes while it is still playing.
            showSeq.PrependInterval(0.6f); // シーケンススタートを少し遅らせる
            showSeq.Play();
        }
        // Home画面有効化の完了処理
        protected sealed override void OnHomeEnableComplete()
        {
            // The subclass hook runs first. firstContent is then looked up by whatever
            // currentState holds at that moment.
            BattleSettingEnableComplete();
            // 最初に表示するコンテンツの情報
            BattleSettingContentBase firstContent = _contents[currentState];
            // タイトルの変更
            ChangeTitle(firstContent.commonTitle);
            // ヘルプの変更
            ChangeHelp(firstContent.commonHelp);
            // 戻るボタンの処理を差し替える
            manager.ui.backButton.ClickOverrideAction = OnClick_BackButton;
            // 入力ロックの解除
            manager.ui.backButton.enabledCollider = true;
            // コンテンツを切り替えて良いフラグを立てる
            isSwitchable = true;
            // Unlock order: back button collider, then isSwitchable, then the panel lock, and last
            // the panel's optional start action.
            firstContent.SetContentLock(false);
            if (firstContent.OnStartAction != null)
            {
                firstContent.OnStartAction.Invoke();
            }
        }
        // Home画面無効化開始の処理
        protected sealed override IEnumerator OnHomeDisableStartCoroutine()
        {
            // Disabling mirrors enabling: content switches and the back button are blocked before
            // the subclass disable hook is awaited.
            isSwitchable = false;
            manager.ui.backButton.enabledCollider = false;

            // ボタンの入力を無効化
            listArea.ScrollEnable = false;

            yield return StartCoroutine(BattleSettingDisableStart());
        }
        // Home画面無効化完了処理
        protected sealed override void OnHomeDisableComplete()
        {
            // Only the panel on screen at exit runs its end tasks, with Start and Complete called
            // back to back and no hide animation between them.
            BattleSettingContentBase content = _contents[currentState];
            content.EndTaskStart();
            content.EndTaskComplete();
            if (scrollTabList != null)
            {
                scrollTabList.ClearTabList();
            }
            listDragArea.ListClear();
            BattleSettingDisableComplete();
            // Turns the collider back on, since the disable start left it off.
            manager.ui.backButton.enabledCollider = true;
        }

        // コンテンツ切り替え
        public void ChangeContent(SelectState target)
        {
            // Fire-and-forget. Callers do not wait, and a call made while another switch is
            // running is dropped by the isSwitchable check inside.
            StartCoroutine(_ChangeContent(target));
        }
        protected virtual IEnumerator _ChangeContent(SelectState target)
        {
            // isSwitchable works as a single-entry guard, so only one switch runs at a time. A
            // request made during the hide or show animations, or before enable completes, is
            // ignored rather than queued.
            if (!isSwitchable)
            {
                yield break;
            }
            isSwitchable = false;
            manager.ui.backButton.enabledCollider = false;

            // Both states must have registered panels; the indexer throws KeyNotFoundException
            // otherwise.
            BattleSettingContentBase targetContent = _contents[target];
            BattleSettingContentBase currentContent = _contents[currentState];

            // Both panels are locked while they animate. Only the target is unlocked at the end,
            // so the old panel stays locked after it is hidden.
            currentContent.SetContentLock(true); // 入力ロック
            targetContent.SetContentLock(true); // コンテンツモードをロック

            // 表示コンテンツの終了処理
            currentContent.EndTaskStart();

            // 現在のコンテンツの退場アニメーション
            Sequence hideSeq = currentContent.GetContentHideSequence();
            // Waits for the full hide tween before the old panel finishes its end tasks and the
            // target starts loading its data.
            yield return hideSeq.Play().WaitForCompletion();

            // フェードアウトが終わってからしか見えないけど終了処理を呼ぶ
            currentContent.EndTaskComplete();

            // 次に表示したいコンテンツの情報取得
            yield return StartCoroutine(targetContent.SetupStart());

            // 現在のコンテンツを隠す
            currentContent.MoveContent(false);

            // OnContentChange runs while currentState still holds the old state, so an override
            // can compare it with target.
            OnContentChange(target);
            // ステートの変更
            currentState = target;

            // タイトルの変更
            ChangeTitle(targetContent.commonTitle);
            // ヘルプの変更
            ChangeHelp(targetContent.commonHelp);

            // 戻るボタンとメニューの表示設定
            manager.ui.backButton.SetActive(targetContent.enableBackButton);
            manager.ui.menu.SetActive(targetContent.enableCommonMenu);

            // 次に移動するコンテンツの表示設定
            targetContent.MoveContent(true);

            // 新しいコンテンツの登場アニメーション
            Sequence showSeq = targetContent.GetContentShowSequence();
            // SetupComplete is called only after the show tween ends, so the new panel is fully
            // visible before it finishes activating.
            yield return showSeq.Play().WaitForCompletion();

            // 新しいコンテンツのアクティブ処理終了処理
            targetContent.SetupComplete();

            // 戻るボタンの処理を差し替える
            manager.ui.backButton.ClickOverrideAction = OnClick_BackButton;
            // The back action is reassigned on every switch. It points at OnClick_BackButton,
            // which passes the click to whichever panel is current.
            manager.ui.backButton.enabledCollider = true;

            // 入力ロックの解除
            isSwitchable = true;
            targetContent.SetContentLock(false);
        }
        // タイトルを変更
        public void ChangeTitle(string title)
        {
            // An empty or null title hides the title area instead of showing a blank title.
            if (!string.IsNullOrEmpty(title))
            {
                manager.ui.SetTitleActive(true);
                manager.ui.title.ChangeTitle(title, true);
            }
            else
            {
                manager.ui.SetTitleActive(false);
            }
        }
        // ヘルプを変更
        public void ChangeHelp(string path)
        {
            // A non-empty path sets up the help content; an empty or null path turns help off.
            if (!string.IsNullOrEmpty(path))
            {
                manager.ui.help.Setup(path);
            }
            else
            {
                manager.ui.SetHelpActive(false);
            }
        }


        /// <summary>
        /// セルが持つべき色変更アニメーションの実装を取得する
        /// </summary>
        public List<UIWidget> GetCellWidgets()
        {
            // Collects animationBaseWidget from each visible real cell that implements
            // IBattleSettingRealCellBase. Other cell types are skipped, so the result can be
            // shorter than the number of visible cells.
            List<UIWidget> returnValue = new List<UIWidget>();
            // false selects only cells in view, so cells scrolled out of view contribute no
            // widget.
            List<ListRealCellBase> realCells = GetRealCells(false);
            foreach (ListRealCellBase cell in realCells)
            {
                IBattleSettingRealCellBase bsCell = cell as IBattleSettingRealCellBase;
                if (bsCell != null)
                {
                    returnValue.Add(bsCell.animationBaseWidget);
                }
            }
            return returnValue;
        }

        /// <summary>
        /// リアルセルを取得する
        /// </summary>
        public List<ListRealCellBase> GetRealCells(bool allCells = false)
        {
            var list = new List<ListRealCellBase>();
            if (allCells)
            {
                // The all-cells call returns a flat sequence, while the in-view call below returns
                // rows that are flattened here.
                var cells = listObject.GetRealCellsAll();
                foreach (var c in cells)
                {
                    list.Add(c);
                }
            }
            else
            {
                // 表示に含まれているセルのみ取得する
                var cells = listObject.GetRealCellsInView();
                // Flattens row by row, keeping the order of the rows and of the cells within each
                // row.
                foreach (var cRows in cells)
                {
                    foreach (ListRealCellBase c in cRows)
                    {
                        list.Add(c);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 戻るボタンが押された時のイベント
        /// </summary>
        private void OnClick_BackButton()
        {
            // The back button does nothing unless the current panel provides an OnClickBackButton
            // action. The indexer requires currentState to have a registered panel.
            BattleSettingContentBase content = _contents[currentState];
            if (content.OnClickBackButton != null)
            {
                content.OnClickBackButton();
                return;
            }
        }

        /// <summary>
        /// 何もないときのインディケータを返す
        /// </summary>
        public NothingNotiController GetNotiController()
        {
            return nothingNotiController;
        }

        /// <summary>
        /// チュートリアルのインジケータを取得する
        /// </summary>
        public TutorialInfoController GetTutorialController()
        {
            // Passes the request to the manager's tutorial manager; this screen holds no tutorial
            // controller of its own.
            return manager.TutorialManager.GetTutorialController();
        }

        /// <summary>
        /// エリアの選択を受けてステージ一覧へ。
        /// </summary>
        public virtual void SelectArea(string areaId)
        {
            // Every Select method has this guard, so taps made during a content switch, an enable
            // or a disable are dropped.
            if (!isSwitchable)
            {
                return;
            }
            selectedAreaId = areaId;
            // エリア移動してるので初期化
            selectedStageId = null;
            // Changing area clears the stage and resets difficulty to NORMAL. This keeps a stage
            // from the old area out of the stage list and out of a later CreateCurrentData.
            selectedDifficulty = GameEnum.Difficulty.NORMAL;
            StartCoroutine(_ChangeContent(SelectState.STAGE));
        }

        /// <summary>
        /// ステージの選択を受けてバトル準備へ。
        /// </summary>
        /// <param name="stageId"></param>
        public virtual void SelectStage(string stageId, GameEnum.Difficulty diffculty = GameEnum.Difficulty.NORMAL)
        {
            if (!isSwitchable)
            {
                return;
            }
            // Stores the stage and difficulty, then goes straight to the deck panel, skipping the
            // stage detail panel that SelectStageInfo uses.
            selectedStageId = stageId;
            selectedDifficulty = diffculty;
            StartCoroutine(_ChangeContent(SelectState.DECK));
        }
        /// <summary>
        /// ストーリーステージに該当しているときに使う
        /// </summary>
        public virtual void SelectStageStory(StageInfo stageInfo, GameEnum.Difficulty difficulty)
        {
            if (!isSwitchable)
            {
                return;
            }
            // stageInfo must not be null. Its stageId becomes selectedStageId, which
            // _ExecuteStageStory sends in the story request.
            selectedStageId = stageInfo.stageId;
            selectedDifficulty = difficulty;
            StartCoroutine(_ExecuteStageStory(stageInfo));
        }

        /// <summary>
        /// ステージ詳細の選択を受けてバトル準備へ。
        /// </summary>
        public virtual void SelectStageInfo(string stageId, GameEnum.Difficulty diffculty = GameEnum.Difficulty.NORMAL, bool isBack = false)
        {
            if (!isSwitchable)
            {
                return;
            }
            selectedStageId = stageId;
            selectedDifficulty = diffculty;
            // Coming forward from the stage list resets the stage detail tab. With isBack true,
            // the tab the user had stays selected.
            if (!isBack)
            {
                // The STAGE_INFO panel must be registered and must be a BattleStageInfo, because
                // the cast result is used without a null check.
                BattleStageInfo info = _contents[SelectState.STAGE_INFO] as BattleStageInfo;
                info.InitTabIndex();
            }
            StartCoroutine(_ChangeContent(SelectState.STAGE_INFO));
        }

        /// <summary>
        /// ランキングの選択を受けてバトル準備へ。
        /// </summary>
        public virtual void SelectTotalRanking()
        {
            if (!isSwitchable)
            {
                return;
            }
            // No selection is stored here; only the panel changes. SelectReward below works the
            // same way.
            StartCoroutine(_ChangeContent(SelectState.RANKING));
        }

        /// <summary>
        /// 報酬の選択を受けてバトル準備へ。
        /// </summary>
        public virtual void SelectReward()
        {
            if (!isSwitchable)
            {
                return;
            }
            StartCoroutine(_ChangeContent(SelectState.REWARD));
        }

        /// <summary>
        ///  デッキ設定。
        /// </summary>
        /// <param name="deckType">Deck type.</param>
        public virtual void SelectDeck(GameEnum.DeckType deckType)
        {
            if (!isSwitchable)
            {
                return;
            }
            // Picking a deck clears any chosen supporter and starts the battle directly, without
            // going through the supporter and confirm panels.
            selectedUserDeck = deckType;
            selectedSupporter = null;
            StartCoroutine(_ExecuteBattle());
        }
        public virtual void SelectDeckChange()
        {
            if (!isSwitchable)
            {
                return;
            }

            // Packs the current selections with ReturnType.DECK so the deck screen can bring the
            // user back here.
            BattleSettingParameter param = CreateCurrentData(ReturnType.DECK);

            // ここは選択したら初期化しないといけない
            if (param != null && param.selectData != null)
            {
                param.selectData.selectDeck = null;
            }

            // The deck screen opens on selectedUserDeck, records QUEST_SELECT as where it came
            // from, and carries the return parameter for the way back.
            CardDeckDisplay.DeckDisplayParameter showParam = new CardDeckDisplay.DeckDisplayParameter(selectedUserDeck);
            showParam.fromDisplay = HomeSceneManager.DisplayState.QUEST_SELECT;
            showParam.returnParameter = param;
            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_DECK, showParam);
        }

        /// <summary>
        /// 勝利デッキ選択イベント
        /// </summary>
        /// <param name="winnerDeck"></param>
        public virtual void SelectWinnerDeck(WinnerDeckParam winnerDeck)
        {
            if (!isSwitchable)
            {
                return;
            }

            // Stored for the WINNER_DECK panel to read. CreateCurrentData does not copy it into
            // the dto.
            selectedWinnerDeck = winnerDeck;
            StartCoroutine(_ChangeContent(SelectState.WINNER_DECK));
        }

        /// <summary>
        /// サポーター選択。
        /// </summary>
        /// <param name="suppoterInfo">Suppoter info.</param>
        public virtual void SelectSupporter(SupporterInfo suppoterInfo)
        {
            if (!isSwitchable)
            {
                return;
            }

            // Stores the supporter and moves to the CONFIRM panel; SelectConfirm then starts the
            // battle with it.
            selectedSupporter = suppoterInfo;
            StartCoroutine(_ChangeContent(SelectState.CONFIRM));
        }

        public virtual void SelectConfirm()
        {
            if (!isSwitchable)
            {
                return;
            }
            // Starts with whatever deck and supporter are stored. _ExecuteBattle blocks repeated
            // taps with isConnecting.
            StartCoroutine(_ExecuteBattle());
        }

        /// <summary>
        /// カード詳細ページの表示
        /// </summary>
        /// <param name="userCard"></param>
        /// <param name="isSupporter"></param>
        /// <param name="returnType"></param>
        public void SelectCardDetail(UserCardInfo userCard, bool isSupporter, ReturnType returnType)
        {
            if (!isSwitchable)
            {
                return;
            }

            // The caller's returnType travels with the current selections so the detail screen can
            // pass them back on return.
            BattleSettingParameter param = this.CreateCurrentData(returnType);

            ToCardDetailParameter cardParam = null;
            if (isSupporter)
            {
                cardParam = new ToCardDetailParameter(CardDetailModuleParameter.CreateSupporterCardParam(userCard));
            }
            else
            {
                // For an own card, only userCard.id is used, and the card is looked up again in
                // the user's data.
                cardParam = new ToCardDetailParameter(CardDetailModuleParameter.CreateUserCardParam(DalnomexDataManager.GetUser().GetUserCard(userCard.id)));
            }

            cardParam.returnParam = param;
            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_DETAIL, cardParam);
        }

        /// <summary>
        /// カード詳細ページの表示
        /// </summary>
        /// <param name="card"></param>
        /// <param name="returnType"></param>
        public void SelectCardDetail(CardInfo card, ReturnType returnType)
        {
            if (!isSwitchable)
            {
                return;
            }

            BattleSettingParameter param = this.CreateCurrentData(returnType);

            ToCardDetailParameter cardParam = null;
            // Built from master card info only; no user-specific card data is involved.
            cardParam = new ToCardDetailParameter(CardDetailModuleParameter.CreateCardInfoCardParam(card));

            cardParam.returnParam = param;
            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_DETAIL, cardParam);
        }


        /// <summary>
        /// Sets the deck without the isSwitchable guard and without a content change, unlike
        /// SelectDeck.
        /// </summary>
        public void SetSelectDeck(GameEnum.DeckType deckType)
        {
            // 選択デッキを設定
            selectedUserDeck = deckType;
        }

        // ユーザー詳細ページ表示
        public void SelectWinnerProfile(string userId)
        {
            if (!isSwitchable)
            {
                return;
            }

            ToProfileParameter param = new ToProfileParameter(userId);
            // 戻る先の設定
            BattleSettingParameter data = CreateCurrentData(returnType);
            param.returnParam = data;
            param.fromState = displayState;

            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.OTHER_PROFILE, param);
        }

        public void ReturnToQuestTop()
        {
            // Leaves for the quest top with no parameter, so no selections are carried along.
            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.QUEST_TOP, null);
        }
        /// <summary>
        /// ステージストーリー終了時の処理
        /// </summary>
        protected virtual void StageStoryEnd(bool success)
        {
            // Set as OnScriptEnd of the story view. It re-enters displayState with
            // ReturnType.STAGE_STORY and the current selections, so the screen can come back to
            // them.
            BattleSettingParameter param = CreateCurrentData(ReturnType.STAGE_STORY);

            // 前回選択したエリアを渡す
            manager.SwitchDisplayBlack(displayState, param);
        }
        /// <summary>
        /// ストーリー発火
        /// </summary>
        protected virtual IEnumerator _ExecuteStageStory(StageInfo stageInfo)
        {
            string scriptText = string.Empty;
            MissionCheckResponseDto missionCheck = null;
            // The callback copies the script text, first-time rewards and mission check out of the
            // response. It returns false when the content is empty or null.
            QuestStoryConnection conn = new QuestStoryConnection(selectedStageId,
                (QuestStoryResponseDto dto, MissionCheckResponseDto mission) =>
                {
                    scriptText = dto.content;
                    storyRewards = dto.first_time_rewards;
                    missionCheck = mission;
                    return !string.IsNullOrEmpty(dto.content);
                });

            yield return conn;

            // On failure the user is sent back to the title scene and no story is shown.
            if (!conn.IsSuccess)
            {
                DalnomexErrorUtility.ReturnToTitleScene();
                yield break;
            }

            ScriptDisplayParameter scriptParam = new ScriptDisplayParameter();
            scriptParam.Type = GameEnum.StoryType.OTHER;
            scriptParam.ScriptText = scriptText;
            // StageStoryEnd is what brings the user back to this screen after the script ends.
            scriptParam.OnScriptEnd = StageStoryEnd;
            scriptParam.missionCheckData = missionCheck;

            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.STORY_VIEW, scriptParam);
        }

        public void ClearSupporters(Action callback = null)
        {
            supporters.Clear();
        }

        /// <summary>
        /// サポーターセルを差し替える
        /// </summary>
        /// <param name="suppoterCell">セルのインスタンス</param>
        public void SetSupporterCell(DeckMemberModule suppoterCell)
        {
            // Without a target transform the call does nothing, and suppoterInfoCell keeps its
            // previous value.
            if (suppoterInfoTarget != null)
            {
                this.suppoterInfoCell = suppoterCell;
                // worldPositionStays is true, so the cell keeps its on-screen position when
                // reparented. GetSupporterSequence later tweens its local Y to 0.
                suppoterInfoCell.transform.SetParent(suppoterInfoTarget, true);
                suppoterInfoCell.ChangeWidgetParents();
            }
        }
        /// <summary>
        /// サポーターセルを生成
        /// 不要な場合はnullが返る
        /// </summary>
        public virtual DeckMemberModule InitSupporterCell()
        {
            // 一度生成したものを親子付けしている場合は生成しない
            if (suppoterInfoCell != null)
            {
                // Returns the stored cell, so once a cell is stored no second one is created.
                return suppoterInfoCell;
            }
            // 親を持っていない場合は自分で生成する
            BattleSelectDeck content = _contents[SelectState.DECK] as BattleSelectDeck;
            // 親画面なくて使われちゃうと困る時があるのでどちらにしてもnullならここでも返して制御する
            if (content == null)
            {
                return null;
            }
            DeckMemberModule cell = content.CreateSuppoterCell();
            SetSupporterCell(cell);
            return cell;
        }

        /// <summary>
        /// サポーターセルを表示するためのシーケンスを返す
        /// </summary>
        /// <returns>The suppoter sequence.</returns>
        public Sequence GetSupporterSequence()
        {
            // Always returns a sequence, empty when there is no cell or no target, so callers can
            // append or play it without a null check.
            Sequence seq = DOTween.Sequence();
            // サポーターセルが余るだけだと持たせた親ごと移動したくなくて枠だけを表示したいのでスケールは持たせる
            if (suppoterInfoCell != null && suppoterInfoTarget != null)
            {
                suppoterInfoCell.transform.localScale = Vector3.one;
                suppoterInfoCell.TransformSuppoter();
                // Resets the scale to one, then moves the cell to local Y 0 under its target over
                // 0.3 seconds with OutQuad easing.
                seq.Append(suppoterInfoCell.transform.DOLocalMoveY(0, 0.3f, false).SetEase(Ease.OutQuad));
            }

            return seq;
        }

        /// <summary>
        /// サポーターセルのアクションをセットする
        /// </summary>
        /// <param name="callback"></param>
        public void SetSupporterCellAction(Action callback = null)
        {
            // Creates or reuses the cell. A null result means there is no DECK panel of the right
            // type, and nothing else is done.
            suppoterInfoCell = InitSupporterCell();
            if (suppoterInfoCell == null)
            {
                // サポーターセルが見つからないので生成しない
                return;
            }
            suppoterInfoCell.callback = callback;
            // The cell is shown only when there is a callback to run; passing null hides it.
            if (callback != null)
            {
                suppoterInfoCell.gameObject.SetActive(true);
            }
            else
            {
                suppoterInfoCell.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// サポーター情報の更新
        /// </summary>
        /// <param name="callback"></param>
        public void UpdateSupporters(Action callback = null)
        {
            // Clears right away so readers see an empty list while the request runs. The coroutine
            // clears again before filling.
            supporters.Clear();
            StartCoroutine(_UpdateSupporters(callback));
        }

        protected virtual IEnumerator _UpdateSupporters(Action callback = null)
        {
            supporters.Clear();

            List<SupporterInfo> tmpSupporters = new List<SupporterInfo>();
            // The deck type is sent as its enum name. With no deck selected, GetValueOrDefault
            // gives the enum's default value.
            yield return (new SupporterListConnection(selectedUserDeck.GetValueOrDefault().ToString(), false, false,
                (SupporterListResponseDto dto) =>
                {
                    // A null response or a null supporter list still returns true and leaves
                    // tmpSupporters empty.
                    if (dto == null || dto.supporters == null)
                    {
                        return true;
                    }
                    foreach (SupporterListSupportersResponseData supporterInfo in dto.supporters)
                    {
                        tmpSupporters.Add(new SupporterInfo(supporterInfo));
                    }
                    return true;
                }));

            // The list is filled only when at least one supporter came back and a stage is
            // selected. Otherwise it stays empty and the callback still runs.
            if (tmpSupporters.Count > 0 && !string.IsNullOrEmpty(selectedStageId))
            {
                // 3種類に分ける
                tmpSupporters.Sort(SortSupporterRank);
                // ステージを取得する
                StageInfo stage = DalnomexDataManager.GetMaster().GetStageInfo(selectedStageId);
                // ステージ属性を取得する
                List<GameEnum.Attribute> advantageAttributes = stage.advantageAttributes;
                // ステージ環境を取得する
                List<GameEnum.Attribute> disadvantageAttributes = stage.disadvantageAttributes;
                // ステージに対して不利なサポーター
                List<SupporterInfo> disadvantages = new List<SupporterInfo>();
                // ステージ属性がついていないサポーター
                List<SupporterInfo> normals = new List<SupporterInfo>();

                // Groups supporters as advantage, then normal, then disadvantage, and each group
                // keeps the rank-then-access order from the sort. Example: A rank 50 normal, B
                // rank 40 advantage and C rank 30 disadvantage come out as B, A, C.
                foreach (SupporterInfo s in tmpSupporters)
                {
                    // An attribute found in both the advantage and disadvantage lists counts as
                    // advantage, because it is tested first.
                    if (advantageAttributes.Contains(s.mainCard.masterCard.attribute))
                    {
                        supporters.Add(s);
                    }
                    else if (disadvantageAttributes.Contains(s.mainCard.masterCard.attribute))
                    {
                        disadvantages.Add(s);
                    }
                    else
                    {
                        normals.Add(s);
                    }
                }

                supporters.AddRange(normals);
                supporters.AddRange(disadvantages);
            }
            if (callback != null)
            {
                callback();
            }
        }

        private int SortSupporterRank(SupporterInfo a, SupporterInfo b)
        {
            // Tries each comparer in list order and returns the first non-zero result: rank first,
            // access as the tie-break, and 0 when both tie.
            foreach (SupporterSortDelegate method in SUPPORTER_SORT_LIST)
            {
                int ret = method(a, b);
                if (ret != 0)
                {
                    return ret;
                }
            }
            return 0;
        }

        private static int CompareByRank(SupporterInfo a, SupporterInfo b)
        {
            // Higher rank sorts first. For example, a with rank 30 against b with rank 50 gives
            // 20, which is positive, so b goes before a.
            return b.user.rank - a.user.rank;
        }
        private static int CompareByTime(SupporterInfo a, SupporterInfo b)
        {
            // ログインが近しい方を上位
            if (a.user.access > b.user.access)
            {
                return -1;
            }
            if (a.user.access < b.user.access)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// バトルスタート
        /// </summary>
        protected virtual IEnumerator _ExecuteBattle()
        {
            // isConnecting blocks a second start, such as a double tap on confirm, once the first
            // has begun. OnHomeEnableStartCoroutine sets it back to false on the next visit.
            if (isConnecting)
            {
                yield break;
            }
            isConnecting = true;

            // The supporter id stays null when no supporter is chosen, as after SelectDeck, which
            // clears the supporter.
            string suppoterId = null;
            if (selectedSupporter != null)
            {
                suppoterId = selectedSupporter.user.userId;
            }

            // When this check fails, the coroutine ends without sending the request.
            if (!DalnomexErrorUtility.TryCheckChangeDate())
            {
                yield break;
            }
            QuestStartConnection conn = new QuestStartConnection(selectedStageId, selectedUserDeck.ToString(), suppoterId, QuestStartHelper.StartResponseCallbacks.OnQuestStart);
            yield return conn;

            // A failed start returns to the title scene; no voice plays and no scene change
            // happens.
            if (!conn.IsSuccess)
            {
                DalnomexErrorUtility.ReturnToTitleScene();
                yield break;
            }

            // バトルに入るための発話ボイス
            // 各デッキのリーダーの発話を設定する
            if (!string.IsNullOrEmpty(battleStartVoice))
            {
                SoundManager.PlayAssetVoice(battleStartVoice);
            }
            else
            {
                // Without an override voice, plays the QUEST_START situation voice of the selected
                // deck's leader. A null deck uses the enum default as the index.
                SoundManager.PlayAssetVoice(DalnomexDataManager.GetMaster().GetSituationVoice(GameEnum.VoiceSituationType.QUEST_START, DalnomexDataManager.GetUser().GetUserDecks().userDecks[selectedUserDeck.GetValueOrDefault()].GetDeckLeaderId()));
            }

            // The scene change is started but not awaited, since it is the last step.
            StartCoroutine(manager.ChangeScene(ProjectScene.GameScene));
        }

        /// <summary>
        /// 戻り先の設定を初期化
        /// </summary>
        public void ClearReturnType()
        {
            this.returnType = ReturnType.NONE;
        }

        /// <summary>
        /// 編成選択->カード情報->戻るで戻ってくるときのためのパラメータを作る
        /// </summary>
        public virtual BattleSettingParameter CreateCurrentData(ReturnType type)
        {
            // Snapshot of area, stage, difficulty, deck and supporter. towerId and the winner deck
            // are not filled here, and currentState becomes the state to restore.
            BattleSettingDto dto = new BattleSettingDto();
            dto.areaId = this.selectedAreaId;
            dto.stageId = this.selectedStageId;
            dto.difficulty = this.selectedDifficulty;
            dto.selectDeck = this.selectedUserDeck;
            dto.suppoter = this.selectedSupporter;

            return new BattleSettingParameter(this.currentState, dto, type);
        }
    }

    /// <summary>
    /// バトル設定に使うパラメータのクラス
    /// </summary>
    public class BattleSettingParameter : IDisplayChangeParameter
    {
        /// <summary>
        /// Shortcut constructor that uses ReturnType.NONE.
        /// </summary>
        public BattleSettingParameter(SelectState targetState, BattleSettingDto selectData) : this(targetState, selectData, ReturnType.NONE) { }
        public BattleSettingParameter(SelectState targetState, BattleSettingDto selectData, ReturnType returnType)
        {
            this.selectData = selectData;
            this.targetState = targetState;
            this.returnType = returnType;
            // The area type defaults to NORMAL. SetTargetAreaType changes it and returns this, so
            // it can be chained after the constructor.
            this.targetAreaType = GameEnum.AreaType.NORMAL;
        }

        // 画面復元用のパラメータ
        public BattleSettingDto selectData { get; private set; }
        public SelectState targetState { get; private set; }
        public ReturnType returnType { get; private set; }
        // 最後選択したエリアのタイプ
        public GameEnum.AreaType targetAreaType { get; private set; }
        /// <summary>
        /// Stays null unless SetReservedSupporters receives a non-null list.
        /// </summary>
        public List<SupporterInfo> reservedSupporters { get; private set; }
        public TowerGetByTowerIdResponseDto towerDto { get; private set; }

        public WinnerDeckParam winnerDeck { get; private set; }

        public BattleSettingParameter SetTargetAreaType(GameEnum.AreaType type)
        {
            this.targetAreaType = type;
            return this;
        }
        public void SetReservedSupporters(List<SupporterInfo> supporters)
        {
            if (supporters != null)
            {
                // Copies into a new list, so later changes to the caller's list, such as
                // supporters.Clear(), leave the stored one intact.
                reservedSupporters = new List<SupporterInfo>(supporters);
            }
        }
        public void SetTowerDto(TowerGetByTowerIdResponseDto tower)
        {
            towerDto = tower;
        }
        public void SetWinnerDeck(WinnerDeckParam winnerDeck)
        {
            this.winnerDeck = winnerDeck;
        }
    }

    /// <summary>
    /// バトル設定の選択内容
    /// </summary>
    public class BattleSettingDto
    {
        /// <summary>
        /// Plain holder for the selections. CreateCurrentData fills every field except towerId.
        /// </summary>
        public string areaId;
        public string stageId;
        public string towerId;
        public GameEnum.Difficulty difficulty;
        /// <summary>
        /// Nullable so that "no deck chosen" can be stored. SelectDeckChange sets it to null in its
        /// return data.
        /// </summary>
        public GameEnum.DeckType? selectDeck;
        public SupporterInfo suppoter;

        public BattleSettingDto() { }
    }
}
