/*
 * Lays out the quest top map. It scales the map and its background to fill the screen height and
 * creates one QuestTopIcon per configured type at a fixed position. When the scaled map is wider
 * than the screen, it pans both layers horizontally with input drag. Enable recentres the layers
 * and turns per-frame panning back on, Disable stops it, and GetIcon hands out the icons created
 * in Start.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Home.Quest
{
    /// <summary>
    /// クエスト収服トップ画面のマップ
    /// </summary>
    public class QuestTopMapController : TalsaRa.MonoBehaviourExtend
    {
        [SerializeField] private UIWidget mapContainer;
        [SerializeField] private UITexture backGround;
        [SerializeField] private QuestTopIcon iconPrefab;
        /// <summary>
        /// Which icons to create; each type must appear once here and must have an entry in both
        /// tables below.
        /// </summary>
        [SerializeField] private List<QuestTopIconType> generateTypes;

        /************************************ properties ************************************/

        private Dictionary<QuestTopIconType, QuestTopIcon> createdIcons = new Dictionary<QuestTopIconType, QuestTopIcon>();
        /// <summary>
        /// Set in Awake when the scaled map overflows the screen width; Update pans only then.
        /// </summary>
        private bool scrollableWidth;
        /// <summary>
        /// Half the overflow width, which is the furthest the background may move either way.
        /// </summary>
        private float scrollableDelta;

        /************************************ UI parameters ************************************/

        private readonly Dictionary<QuestTopIconType, Vector3> ICON_POSITIONS = new Dictionary<QuestTopIconType, Vector3>() {
            {QuestTopIconType.MAIN, new Vector3(-194f, -274f, 0)},
            {QuestTopIconType.DAILY, new Vector3(200f, -236f, 0)},
            {QuestTopIconType.EVENT, new Vector3(0f, -8f, 0f)},
            {QuestTopIconType.ENDCONTENT, new Vector3(189f, 270f, 0)},
            {QuestTopIconType.TOWER, new Vector3(-189f, 232f, 0)}
        };

        private readonly Dictionary<QuestTopIconType, string> ICON_ASSET_NAMES = new Dictionary<QuestTopIconType, string>() {
            { QuestTopIconType.MAIN, "img_ui_piece_main"},
            { QuestTopIconType.DAILY, "img_ui_piece_dairy"},
            { QuestTopIconType.EVENT, "img_ui_piece_event"},
            { QuestTopIconType.ENDCONTENT, "img_ui_piece_end"},
            { QuestTopIconType.TOWER, "img_ui_piece_tower"},
        };

        /************************************ services ************************************/

        private void Awake()
        {
            // Scale that makes the container exactly screen-high; for example, a 1600-high
            // container on a 1280-high screen gives 0.8.
            var horizontalScale = TalsaRa.ScreenManager.ScreenSize.y / this.mapContainer.height;

            this.mapContainer.transform.localScale = this.backGround.transform.localScale = new Vector3(horizontalScale, horizontalScale, 1f);

            var mapContainerWidth = this.mapContainer.width * horizontalScale;
            this.scrollableWidth = mapContainerWidth > TalsaRa.ScreenManager.ScreenSize.x;
            if (this.scrollableWidth)
            {
                // Continuing the example, a 1200-wide container scales to 960, so on a 720-wide
                // screen the delta is (960 - 720) / 2 = 120.
                this.scrollableDelta = (mapContainerWidth - TalsaRa.ScreenManager.ScreenSize.x) / 2f;
            }
        }

        private void Start()
        {
            if (this.generateTypes == null || this.generateTypes.Count == 0)
            {
                return;
            }

            this.generateTypes.ForEach((type) => {
                var instance = Instantiate(this.iconPrefab);
                this.AddChildWithLocalTransform(instance.gameObject, this.mapContainer.gameObject);
                instance.transform.localPosition = this.ICON_POSITIONS[type];
                instance.Initialize(type, this.ICON_ASSET_NAMES[type]);

                // Dictionary.Add throws on a repeated type, and the table lookups above throw for
                // a type missing from them.
                this.createdIcons.Add(type, instance);
            });
        }

        private void Update()
        {
            if (this.scrollableWidth)
            {
                var speedRate = 0.85f;
                var mapPos = this.mapContainer.transform.localPosition;
                // The icon layer moves at 0.85 of the background's rate and range, which gives a
                // parallax; with a delta of 120 it stays within ±102 while the background reaches
                // ±120.
                mapPos.x = Mathf.Clamp(mapPos.x + (TalsaRa.InputManager.delta.x * 0.5f * speedRate), -this.scrollableDelta * speedRate, this.scrollableDelta * speedRate);
                this.mapContainer.transform.localPosition = mapPos;

                var backgroundPos = this.backGround.transform.localPosition;
                backgroundPos.x = Mathf.Clamp(backgroundPos.x + (TalsaRa.InputManager.delta.x * 0.5f), -this.scrollableDelta, this.scrollableDelta);
                this.backGround.transform.localPosition = backgroundPos;
            }
        }

        /// <summary>
        /// Recentres both layers, since earlier panning may have left them offset, then re-enables
        /// Update.
        /// </summary>
        public void Enable()
        {
            var zero = Vector3.zero;

            this.backGround.transform.localPosition = zero;
            this.mapContainer.transform.localPosition = zero;

            this.enabled = true;
        }

        public void Disable()
        {
            this.enabled = false;
        }

        /// <summary>
        /// Throws KeyNotFoundException for a type not in generateTypes or for a call made before
        /// Start has run.
        /// </summary>
        public QuestTopIcon GetIcon(QuestTopIconType type)
        {
            return this.createdIcons[type];
        }
    }
}
