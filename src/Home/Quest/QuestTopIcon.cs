/*
 * Drives one icon on the quest top map: its localized title, lock tint, a term or campaign
 * caption, the NEW badge, a first-clear reward frame and an optional rotating banner of event
 * logos or rare-card rewards. Initialize sets the type and icon art. Setup refreshes lock and
 * caption state, and Reset returns the icon to a locked look with no banner. SetBirdView builds
 * the banner list and starts a DOTween loop, and UpdateLogo loads each banner texture in a
 * coroutine and wires its tap to the event top screen. The parent QuestTopDisplay is found lazily;
 * it supplies NEW-area data and receives taps through TapIcon.
 */
namespace Home.Quest
{
    using TalsaRa;
    using DG.Tweening;
    using Dalnomex;
    using Dalnomex.Api;
    using Network;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// クエスト収服トップページのアイコン
    /// </summary>
    public class QuestTopIcon : MonoBehaviourExtend
    {
        /// <summary>
        /// One banner entry: the texture to load, the event to open on tap and, when set, the stage
        /// whose first-time card reward is shown instead of the event logo.
        /// </summary>
        private class LogoData
        {
            public string textureName;
            public string eventId;
            public StageInfo stageInfo;
            /// <summary>
            /// Copied from the event summary; when true the banner is still shown but gets no tap
            /// handler.
            /// </summary>
            public bool hasNoTop;
            /// <summary>
            /// Whether the event term has ended; on logo banners this turns on closeIcon.
            /// </summary>
            public bool isFinished;

            public LogoData(string textureName, string eventId, StageInfo stageInfo = null)
            {
                this.textureName = textureName;
                this.eventId = eventId;
                this.stageInfo = stageInfo;
            }
        }

        [SerializeField] private UILabel title;
        [SerializeField] private UILabel campaign;
        [SerializeField] private UISprite lockSprite;
        [SerializeField] private UISprite newSprite;
        [SerializeField] private UILabel cardLabel;

        [SerializeField] private TextureAssetLoader iconLoader;
        [SerializeField] private TextureAssetLoader logoLoader;
        [SerializeField] private UIWidget logoWidget;
        [SerializeField] private TextureAssetLoader cardLoader;
        /// <summary>
        /// Shown and hidden through its parent object, which serves as the reward frame.
        /// </summary>
        [SerializeField] private TextureAssetLoader firstClearRewardLoader;

        [SerializeField] private DalnomexButtonBase logoButton;
        [SerializeField] private DalnomexButtonBase cardButton;
        [SerializeField] private DalnomexButtonBase button;

        [SerializeField] private UISprite closeIcon;

        /************************************ properties ************************************/

        private QuestTopIconType type;

        /// <summary>
        /// Cached by the display property and resolved from the parent hierarchy on first use.
        /// </summary>
        private QuestTopDisplay _display;
        private HomeSceneManager _homeSceneManager;

        /************************************ UI properties ************************************/

        private readonly string TITLE_LOCALIZE_BASE = "home.quest_top.icon.{0}";
        private readonly string EVENT_DEFAULT_LOCALIZE = "home.quest_top.default.event";

        /// <summary>
        /// Grey tint for locked icons; Setup sets unlocked icons back to white.
        /// </summary>
        private readonly Color32 LOCK_ICON_COLOR = new Color32(155, 155, 155, 255);

        /************************************ getter/setter ************************************/

        public QuestTopDisplay display
        {
            get
            {
                // Unity's null check also treats a destroyed component as null, so the lookup runs
                // again if the parent display is replaced.
                if (_display == null)
                {
                    _display = GetComponentInParent<QuestTopDisplay>();
                }

                return _display;
            }
        }

        public HomeSceneManager homeSceneManager
        {
            get
            {
                if (_homeSceneManager == null)
                {
                    _homeSceneManager = GetComponentInParent<HomeSceneManager>();
                }

                return _homeSceneManager;
            }
        }

        public UITexture animationRoot
        {
            get
            {
                // Exposes the icon texture so callers can animate it directly.
                return this.iconLoader.texture;
            }
        }

        /************************************ services ************************************/

        public void Initialize(QuestTopIconType type, string assetPath)
        {
            this.type = type;

            // The key is built from the lower-cased enum name, so DAILY reads
            // home.quest_top.icon.daily; MakePixelPerfect then resizes the label to fit the text.
            this.title.text = Localize.Get(string.Format(this.TITLE_LOCALIZE_BASE, type.ToString().ToLower()));
            this.title.MakePixelPerfect();

            this.iconLoader.LoadAsset(assetPath);
        }

        /// <summary>
        /// Swaps only the icon art and returns this so the call can be chained, as Reset is.
        /// </summary>
        public QuestTopIcon ReplaceIconTexture(string assetPath)
        {
            this.iconLoader.LoadAsset(assetPath);

            return this;
        }

        public QuestTopIcon Reset()
        {
            // Locking first greys the icon and hides the caption and NEW badge; the lines below
            // then clear every banner element that SetBirdView or SetupFitstClearReward may have
            // shown.
            this.Setup(true);

            // Dropping the handler keeps a hidden banner from opening an event.
            this.logoButton.onClick = null;

            this.logoLoader.gameObject.SetActive(false);

            this.cardLoader.gameObject.SetActive(false);
            this.firstClearRewardLoader.transform.parent.gameObject.SetActive(false);

            this.closeIcon.gameObject.SetActive(false);

            return this;
        }

        private void OnDisable()
        {
            // SetBirdView tags its sequence with this transform as target, so this stops the
            // banner loop without completing it and keeps the looping tweens from running while
            // the icon is hidden.
            DOTween.Kill(this.logoWidget.transform, false);
        }

        /// <summary>
        /// Builds one banner per event and cycles through them. Events that hide their top button
        /// and have already ended are dropped. For a running event, the first normal-difficulty
        /// stage that the user has not cleared and whose first-time rewards hold a card of rarity 3
        /// or more becomes a card banner; otherwise the event logo is used. With events A (ended,
        /// no top), B and C, the list holds B and C.
        /// </summary>
        public void SetBirdView(List<EventSummaryInfo> eventDatas)
        {
            var logos = new List<LogoData>();

            for (var i = 0; i < eventDatas.Count; i++)
            {
                //取得、有効ボタン非表示かつイベント終了ならばスルー
                if (eventDatas[i].hasNoTop && eventDatas[i].term.IsFinished)
                {
                    continue;
                }

                StageInfo stageInfo = null;
                // The stage search is skipped for finished events, so they always fall back to
                // their logo.
                List<StageInfo> stages = DalnomexDataManager.GetMaster().GetStages(eventDatas[i].areaId, GameEnum.Difficulty.NORMAL);
                if (stages != null && stages.Count > 0 && !eventDatas[i].term.IsFinished)
                {
                    stageInfo = stages.Find((stage) => {
                        var userStage = DalnomexDataManager.GetUser().GetUserStage(stage.stageId);
                        // Cleared stages no longer give first-time rewards, so they are skipped.
                        if (userStage.status == GameEnum.UserStageStatusType.CLEAR)
                        {
                            return (false);
                        }

                        var rewards = RewardHelper.Divide(stage.firstTimeRewards.normal);
                        return (rewards.Exists((reward) => {
                            // Only the first card of each divided reward is checked against the
                            // rarity threshold.
                            return (RewardHelper.HasCardReward(reward, GameEnum.RewardCategory.NORMAL) && DalnomexDataManager.GetMaster().GetCardInfo(reward.normal.card[0].card_id).rarity >= 3);
                        }));
                    });
                }

                LogoData logoData;
                if (stageInfo != null)
                {
                    //初回報酬報酬あったら
                    logoData = new LogoData(DalnomexResourceDefine.Image.GetCardFace(stageInfo.firstTimeRewards.normal.card[0].card_id), eventDatas[i].eventId, stageInfo);
                }
                else
                {
                    logoData = new LogoData(eventDatas[i].logoResourceId, eventDatas[i].eventId);
                }
                logoData.hasNoTop = eventDatas[i].hasNoTop;
                logoData.isFinished = eventDatas[i].term.IsFinished;

                logos.Add(logoData);
            }

            if (logos != null && logos.Count > 0)
            {
                var index = 0;
                // The first banner is loaded before any tween starts, so the first fade-in shows a
                // texture that is already loaded.
                this.StartCoroutine(this.UpdateLogo(logos[index], () => {
                    var seq = DOTween.Sequence()
                    .Append(DalnomexCommonAnimation.CommonTransition.FadeIn(this.logoWidget));

                    // A single banner fades in once and stays. Two or more loop forever: fade in,
                    // hold for 2 seconds, fade out, then load the next banner.
                    if (logos.Count > 1)
                    {
                        seq.AppendInterval(2f)
                        .Append(DalnomexCommonAnimation.CommonTransition.FadeOut(this.logoWidget))
                        .AppendCallback(() =>
                        {
                            // The index wraps, so with three banners it goes 0, 1, 2, 0. The next
                            // fade-in starts straight away while the coroutine loads the new
                            // texture.
                            index++;
                            if (index >= logos.Count)
                            {
                                index = 0;
                            }

                            // StartCoroutine cannot run on an inactive object, so the swap is
                            // skipped while the icon is hidden; the index still advances.
                            if (this.isActiveAndEnabled)
                            {
                                this.StartCoroutine(this.UpdateLogo(logos[index]));
                            }
                        })
                        .SetLoops(-1);
                    }

                    // Tagging the target lets OnDisable kill this sequence through the logo
                    // transform.
                    seq.target = this.logoWidget.transform;
                    seq.Play();
                }));
            }
        }

        /// <summary>
        /// Loads one banner and waits for its load callback before calling onFinish. A card banner
        /// hides the logo loader and shows the card face with a rarity caption. A logo banner hides
        /// the card loader and shows closeIcon when the event has ended. Each path clears its tap
        /// handler before loading, so a failed load or a hasNoTop entry leaves the banner
        /// untappable.
        /// </summary>
        private IEnumerator UpdateLogo(LogoData logo, Action onFinish = null)
        {
            bool loadEnd = false;
            if (logo.stageInfo != null)
            {
                this.logoLoader.gameObject.SetActive(false);

                this.cardLoader.tweenEnable = false;
                this.cardButton.onClick = null;
                this.cardLoader.LoadAsset(logo.textureName, (success) => {
                    this.cardLoader.gameObject.SetActive(success);
                    if (success && !logo.hasNoTop)
                    {
                        // Sets a fixed UV window on the card texture instead of showing the whole
                        // face.
                        this.cardLoader.texture.uvRect = new Rect(-0.2f, 0.15714f, 1f, 1f);
                        this.cardLabel.text = Localize.Get("home.quest_top.icon.rare_card", DalnomexDataManager.GetMaster().GetCardInfo(logo.stageInfo.firstTimeRewards.normal.card[0].card_id).rarity);
                        this.cardButton.onClick = () => {
                            Home.Event.EventHelper.TrySwitchEventTop(this.homeSceneManager, logo.eventId);
                        };
                    }

                    loadEnd = true;
                });
            }
            else
            {
                this.cardLoader.gameObject.SetActive(false);
                this.closeIcon.gameObject.SetActive(logo.isFinished);

                this.logoLoader.tweenEnable = false;
                this.logoButton.onClick = null;
                this.logoLoader.LoadAsset(logo.textureName, (success) => {
                    this.logoLoader.gameObject.SetActive(success);
                    if (success && !logo.hasNoTop)
                    {
                        // Unlike the card banner, the logo tap passes an EventTopParameter
                        // carrying QUEST_TOP as its display state.
                        var rp = new Home.Event.EventTopParameter(null, HomeSceneManager.DisplayState.QUEST_TOP);
                        this.logoButton.onClick = () => {
                            Home.Event.EventHelper.TrySwitchEventTop(this.homeSceneManager, logo.eventId, rp);
                        };
                    }

                    loadEnd = true;
                });
            }

            // loadEnd is set only inside the load callback, so this waits until the loader reports
            // back, whether or not the load succeeded.
            yield return new WaitUntil(() => loadEnd);
            if (onFinish != null)
            {
                onFinish();
            }
        }

        /// <summary>
        /// Applies lock state and captions. A locked icon is greyed and untappable and shows no
        /// caption or NEW badge. Otherwise the caption is the term text for EVENT, DAILY or TOWER
        /// when an area is given, and else the first non-enhance campaign effect. The NEW badge
        /// follows the display's new-area lookup. endTime is a Unix time passed on to GetTermText.
        /// </summary>
        public void Setup(bool isLock, List<CampaignInfo> campaigns = null, AreaInfo area = null, ulong endTime = 0)
        {
            this.lockSprite.enabled = isLock;
            this.button.enabledCollider = !isLock;
            if (isLock)
            {
                this.iconLoader.texture.color = this.LOCK_ICON_COLOR;
            }
            else
            {
                this.iconLoader.texture.color = Color.white;
            }

            if (isLock)
            {
                this.campaign.enabled = false;
                this.newSprite.enabled = false;

                return;
            }

            var campaignText = "";
            if (this.type == QuestTopIconType.EVENT && area != null)
            {
                // Event captions append a default second line even when the term text is empty, so
                // an event icon with an area always gets a caption.
                campaignText = this.GetTermText(endTime).AppendLine().Append(Localize.Get(this.EVENT_DEFAULT_LOCALIZE)).ToString();
            }
            else if (this.type == QuestTopIconType.DAILY && area != null)
            {
                campaignText = this.GetTermText(endTime).ToString();
            }
            else if (this.type == QuestTopIconType.TOWER && area != null)
            {
                campaignText = this.GetTermText(endTime).ToString();
            }

            // Campaigns are consulted only when no term caption was made, for example a DAILY icon
            // with no area or one whose end time has passed.
            if (string.IsNullOrEmpty(campaignText) == true && campaigns != null && campaigns.Count > 0)
            {
                for (var i = 0; i < campaigns.Count; i++)
                {
                    for (var pos = 0; pos < campaigns[i].values.Count; pos++)
                    {
                        // 強化キャンペーンは除外
                        if (campaigns[i].values[pos].type == GameEnum.CampaignType.ENHANCE)
                        {
                            continue;
                        }

                        var effectText = CampaignHelper.GetQuestCampaignText(campaigns[i].values[pos]);

                        campaignText = effectText;
                        // Only the first non-enhance value of each campaign is tried; if its text
                        // is empty, the next campaign is checked.
                        break;
                    }

                    if (!string.IsNullOrEmpty(campaignText))
                    {
                        break;
                    }
                }
            }

            if (string.IsNullOrEmpty(campaignText))
            {
                this.campaign.enabled = false;
            }
            else
            {
                this.campaign.text = campaignText;
                this.campaign.enabled = true;
            }

            if (this.type != QuestTopIconType.ENDCONTENT)
            {
                // A non-empty area id from the display means this type has a new area.
                var areaId = this.display.GetNewAreaId(this.type);
                if (string.IsNullOrEmpty(areaId) == false)
                {
                    this.newSprite.enabled = true;
                }
                else
                {
                    this.newSprite.enabled = false;
                }
            }
            else
            {
                //エンドコンテンツはNEWアイコン出さへんので弾く
                this.newSprite.enabled = false;
            }
        }

        /// <summary>
        /// Shows a first-clear reward image in the icon's reward frame, or hides the frame when the
        /// path is empty. The widget is resized to 83 by 83, moved and rotated by -90 degrees right
        /// away, and the frame is shown before the load finishes; the load callback hides it again
        /// if the load fails.
        /// </summary>
        public void SetupFitstClearReward(string assetPath)
        {

            if (string.IsNullOrEmpty(assetPath) == true)
            {
                this.firstClearRewardLoader.transform.parent.gameObject.SetActive(false);
                return;
            }

            this.firstClearRewardLoader.LoadAsset(assetPath, (success) =>
            {
                this.firstClearRewardLoader.transform.parent.gameObject.SetActive(success);
            });

            var widget = this.firstClearRewardLoader.GetComponent<UIWidget>();
            widget.keepAspectRatio = UIWidget.AspectRatioSource.Free;
            widget.transform.localPosition = new Vector3(48f, 30f, 0f);
            widget.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
            widget.SetDimensions(83, 83);

            this.firstClearRewardLoader.transform.parent.gameObject.SetActive(true);
        }

        /// <summary>
        /// Builds the remaining-time text for a Unix end time; a past or zero end time gives an
        /// empty builder. An end time later today is formatted with a localized time pattern.
        /// Otherwise it counts calendar days between today and the end date, so an end at 01:00 two
        /// days after a 23:00 now reads 2 days, though only 26 hours remain.
        /// </summary>
        private System.Text.StringBuilder GetTermText(ulong endTime = 0)
        {
            var label = new System.Text.StringBuilder();

            if (endTime > DalnomexDataManager.GetTimeInfo().Now)
            {
                var times = TalsaRa.TimeUtility.ConvertUnixToJST(endTime);
                if (DalnomexDataManager.GetTimeInfo().IsToday(times))
                {
                    label.Append(times.ToString(Localize.Get("home.quest_top.text.today")));
                }
                else
                {
                    var now = TalsaRa.TimeUtility.ConvertUnixToJST(DalnomexDataManager.GetTimeInfo().Now);
                    label.Append(Localize.Get("home.quest_top.text.remain_day", (times.Date - now.Date).Days));
                }
            }

            return label;
        }

        private void Start()
        {
            // Taps on the main button go through TapIcon, so the display learns which icon type
            // was touched.
            this.button.onClick = this.TapIcon;
        }

        /***************************** [System] *****************************/

        private void TapIcon()
        {
            this.display.OnTapIcon(this.type);
        }

        public Vector2 GetTextureSize()
        {
            // Size of the icon texture in local units.
            return this.iconLoader.texture.localSize;
        }
    }
}
