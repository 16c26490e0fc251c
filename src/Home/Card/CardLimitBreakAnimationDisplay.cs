/*
 * Plays the limit-break effect for one card: a Spine animation with the card's full image
 * attached, a fade from black, a sound on an animation event, then a character voice and a panel
 * sliding up with the old and new level caps and any traits opened at the new phase.
 * OnHomeEnableStartCoroutine builds everything while hidden, loading the image first and waiting
 * on the loader. OnHomeEnableComplete then starts LimitBreakAnimation, which runs the timed
 * sequence. OnHomeDisableComplete destroys the loaders and the Spine object. The OK button leads
 * to the end-content map when the parameter carries ecParam, otherwise back to CARD_LIMITBREAK
 * with returnParam.
 */
using System;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;
using Network;
using TalsaRa;
using DG.Tweening;
using Dalnomex;

namespace Home.Card
{
    public class CardLimitBreakAnimationDisplay : HomeDisplayBase
    {
        [SerializeField] UIPanel panel;
        [SerializeField] GameObject spineParent;
        [SerializeField] UISprite blackLayer;
        [SerializeField] UIWidget uiBase;
        [SerializeField] UILabel levelLabel;
        [SerializeField] UILabel beforeLebel;
        [SerializeField] UILabel afterLebel;
        [SerializeField] DalnomexButtonBase okButton;
        [SerializeField] UISprite arrow;
        [SerializeField] UISprite inherenceBase;
        [SerializeField] List<UILabel> inherenceLabels;

        /// <summary>
        /// Event name matched in PlaySE; the Spine animation must fire an event with exactly this
        /// name for the sound to play.
        /// </summary>
        public static readonly string CARD_LIMITBREAK_SE = "se_cmn_limitbreak-01";
        readonly string SPINE_PREFAB_PATH = "Prefabs/Spine/member-over-the-limit";
        /// <summary>
        /// Seconds from showing the Spine object until the voice plays and the panel slides in; the
        /// longer value is used for the trait-opening animation.
        /// </summary>
        private static readonly float NORMAL_UI_WAIT = 5.3f;
        private static readonly float INHERENCE_UI_WAIT = 9.3f;

        /// <summary>
        /// Both tables are indexed by the number of opened traits, so they cover counts from 0 to
        /// 4; entry 0 of UI_BASE_HEIGHT is the panel height with no trait list.
        /// </summary>
        static readonly List<int> INHERENCE_BASE_HEIGHT = new List<int> { 0, 72, 112, 152, 192 };
        static readonly List<int> UI_BASE_HEIGHT = new List<int> { 206, 300, 338, 376, 414 };

        bool isInherenceOpen = false;
        /// <summary>
        /// Stays false until the black fade has started, so PlaySE ignores any event fired before
        /// that.
        /// </summary>
        bool isAnimation;
        SkeletonAnimation skeletonAnimation;
        /// <summary>
        /// Limits the limit-break sound to one play per showing; it is reset at the start of each
        /// enable.
        /// </summary>
        bool isPlayedSE = false;

        /// <summary>
        /// Loaders are added as components during enable and destroyed in OnHomeDisableComplete.
        /// </summary>
        List<AssetLoader> assetLoaders = new List<AssetLoader>();

        public override void OnStart()
        {
            this.RegisterScene(HomeSceneManager.DisplayState.CARD_LIMITBREAK_ANIMATION);
            this.SetActive(false);
        }

        protected override IEnumerator OnHomeEnableStartCoroutine()
        {
            // Reset on every enable because the same display instance is reused for each limit
            // break.
            isAnimation = false;
            isPlayedSE = false;
            var param = (CardLimitBreakAnimationParameter)this.Parameter.parameter;

            // Null when the master card has no traits at all, an empty list when none unlock at
            // afterPhase; both leave isInherenceOpen false.
            List<CardInherenceInfo> openInherence = GetOpenInherences(param.card, param.afterPhase);
            //コンテンツマップから呼ばれた場合は継承は表示しない
            if(param.ecParam != null) {
                openInherence = new List<CardInherenceInfo>();
            }
            this.isInherenceOpen = openInherence != null && openInherence.Count > 0;

            //Spine生成
            this.skeletonAnimation = SkeletonAnimation.Instantiate(Resources.Load<SkeletonAnimation>(SPINE_PREFAB_PATH));
            this.AddChildWithLocalTransform(this.skeletonAnimation.gameObject);
            // Each showing makes a new instance, so this handler is subscribed once per instance.
            this.skeletonAnimation.state.Event += PlaySE;

            //テクスチャロード
            var texLoader = this.AddComponent<AssetLoader>();
            Texture2D tex = null;
            texLoader.LoadMainAsset<Texture2D>(DalnomexResourceDefine.Image.GetCardFull(param.card.cardId), (success, result) =>
            {
                tex = result;
            });
            assetLoaders.Add(texLoader);
            // tex stays null if loading fails, and the card image is then not attached.
            yield return new WaitUntil(() => !texLoader.IsLoading);

            if (tex != null)
            {
                //Spineに画像を貼り付け
                var attacher = skeletonAnimation.gameObject.AddComponent<Spine.Unity.Modules.SpriteAttacher>();
                Slot cardSlot = null;
                // Picks a slot whose name contains "/card" after its first character; if several
                // match, the last one in slot order wins.
                skeletonAnimation.Skeleton.Slots.ForEach(slot => {
                    if (slot.Data.Name.LastIndexOf("/card") > 0)
                    {
                        attacher.slot = slot.Data.Name;
                        cardSlot = slot;
                    }
                });
                // The 0.5, 0.5 pivot centres the sprite on the slot.
                attacher.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                attacher.Attach();
                Vector2 screenSize = ScreenManager.ScreenSize;
                var attachment = cardSlot.Attachment as RegionAttachment;
                float screenHeight = screenSize.y;
                // Sizes the card from screen height: a height of 1136 gives autoScale 11.36, so
                // the attachment is about 7.57 by 11.36, and the scale of 100 enlarges that to
                // about 757 by 1136; width is always height divided by 1.5.
                var autoScale = screenHeight / 100f;
                attachment.ScaleX = attachment.ScaleY = 100f;
                attachment.Width = autoScale / 1.5f;
                attachment.Height = autoScale;
                attachment.Rotation = -90f;
                // Recomputes the attachment's vertex offsets so the new size, scale and rotation
                // take effect.
                attachment.UpdateOffset();
            }

            var rarity = param.card.masterCard.rarity;
            var currentPhase = param.afterPhase;
            var beforePhase = param.beforePhase;
            var attribute = param.card.masterCard.attribute;
            // Level caps come from MAX_CARD_LEVEL, indexed by rarity and then by phase.
            beforeLebel.text = GameDefine.MAX_CARD_LEVEL[rarity][beforePhase].ToString();
            beforeLebel.MakePixelPerfect();
            // Grows the label leftward from its fixed right anchor to fit the text: with a right
            // anchor of 120 and a printed width of 37.4, the left anchor becomes 82.
            beforeLebel.leftAnchor.absolute = beforeLebel.rightAnchor.absolute - Mathf.CeilToInt(beforeLebel.printedSize.x);
            levelLabel.ResetAndUpdateAnchors();
            afterLebel.text = GameDefine.MAX_CARD_LEVEL[rarity][currentPhase].ToString();
            // The new cap and the arrow share the attribute colour.
            Color arrowColor = afterLebel.color = GameDefine.ATTRIBUTE_COLOR[attribute];
            arrow.color = arrowColor;
            // Places the panel 210 units below the negative half screen height;
            // LimitBreakAnimation later slides it to y -76.
            uiBase.transform.localPosition = new Vector3(0, -ScreenManager.ScreenHalfSize.y - 210.0f, 0);
            // The screen starts fully black, and LimitBreakAnimation fades it out.
            blackLayer.enabled = true;
            blackLayer.alpha = 1.0f;

            okButton.onClick = () => {
                if (param.ecParam != null) {
                    manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.END_CONTENT_MAP, param.ecParam);
                } else {
                    manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_LIMITBREAK, param.returnParam);
                }
            };

            //UIの継承を設定
            SetInherenceUI(param.card, openInherence);

            // Kept hidden until LimitBreakAnimation has chosen the animation, so the object first
            // appears already playing it.
            skeletonAnimation.gameObject.SetActive(false);
        }

        protected override void OnHomeEnableComplete()
        {
            var param = (CardLimitBreakAnimationParameter)this.Parameter.parameter;
            StartCoroutine(LimitBreakAnimation(param.card));
            missionHelper.ShowCompleteNotification();
        }

        /// <summary>
        /// Timed sequence: wait 0.5 s, start a 0.6 s fade of the black layer, wait 0.05 s, then
        /// enable PlaySE and pick the animation. The Spine object is shown one frame after
        /// SetAnimation. After 5.3 s, or 9.3 s with traits, the voice plays and the panel slides up
        /// over 0.3 s.
        /// </summary>
        IEnumerator LimitBreakAnimation(UserCardInfo userCard)
        {

            yield return new WaitForSeconds(0.5f);
            DOTween.To(
                () => blackLayer.alpha,
                (float a) => blackLayer.alpha = a,
                0.0f,
                0.6f
            );

            yield return new WaitForSeconds(0.05f);
            isAnimation = true;

            var waitTime = NORMAL_UI_WAIT;

            if(isInherenceOpen) {
                skeletonAnimation.state.SetAnimation(0, "release-characteristic", false);
                waitTime = INHERENCE_UI_WAIT;
            }
            else {
                skeletonAnimation.state.SetAnimation(0, "nomal", false);
            }

            yield return null;

            skeletonAnimation.gameObject.SetActive(true);

            yield return new WaitForSeconds(waitTime);
            // The voice asset name is the format string filled with the card's characterId.
            SoundManager.PlayAssetVoice(String.Format(DalnomexResourceDefine.Voice.CARD_LIMITBREAK_VOICE, userCard.masterCard.characterId));
            uiBase.transform.DOLocalMoveY(-76f, 0.3f);
        }

        protected override void OnHomeDisableComplete()
        {

            // Loaders are components, so Destroy removes only them and not their object.
            assetLoaders.ForEach(loader => UnityEngine.GameObject.Destroy(loader));
            
            //オブジェクト削除
            UnityEngine.GameObject.Destroy(skeletonAnimation.gameObject);
            // Cleared so that the next showing builds a fresh instance.
            skeletonAnimation = null;
        }

        private void PlaySE(Spine.AnimationState state, int trackIndex, Spine.Event e)
        {
            if (!isAnimation) return;

            if (!isPlayedSE && e.Data.Name.Equals(CARD_LIMITBREAK_SE))
            {
                TalsaRa.SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.LIMITBREAK01);
                isPlayedSE = true;
            }
        }

        /// <summary>
        /// Returns null when the card has no traits; otherwise returns every trait whose phase
        /// equals the given phase, which may be an empty list.
        /// </summary>
        private List<Network.CardInherenceInfo> GetOpenInherences(Network.UserCardInfo card, int phase)
        {
            var inherences = card.masterCard.inherences;
            if (inherences == null || inherences.Count == 0) return null;
            return inherences.FindAll(inh => inh.phase == phase);
        }

        /// <summary>
        /// Hides the trait box and every label, then fills one label per trait in list order and
        /// sizes the box and panel by the count. With one trait, for example, the box is 72 high
        /// and the panel 300.
        /// </summary>
        private void SetInherenceUI(Network.UserCardInfo userCard, List<Network.CardInherenceInfo> inherences)
        {
            //一旦UIを消去。指定された数分表示
            this.inherenceBase.enabled = false;
            this.inherenceLabels.ForEach(ui => ui.enabled = false);

            if (inherences == null || inherences.Count == 0) {
                this.uiBase.height = UI_BASE_HEIGHT[0];
                return;
            }

            // Black is the fallback colour for any attribute that the switch does not list.
            var colorType = DalnomexLabelColor.ColorType.ATTRIBUTE_BLACK;
            switch(userCard.masterCard.attribute) {
                case GameEnum.Attribute.BLUE:
                    colorType = DalnomexLabelColor.ColorType.ATTRIBUTE_BLUE;
                    break;
                case GameEnum.Attribute.GREEN:
                    colorType = DalnomexLabelColor.ColorType.ATTRIBUTE_GREEN;
                    break;
                case GameEnum.Attribute.WHITE:
                    colorType = DalnomexLabelColor.ColorType.ATTRIBUTE_WHITE;
                    break;
                case GameEnum.Attribute.RED:
                    colorType = DalnomexLabelColor.ColorType.ATTRIBUTE_RED;
                    break;
                default:
                    break;
            }

            for (int i = 0; i < inherences.Count; i++)
            {

                // The card's trait entry supplies only the id; the displayed name comes from
                // master data.
                InherenceInfo inherence = DalnomexDataManager.GetMaster().GetInherence(inherences[i].id);

                // 指定インデックスに追加
                this.inherenceLabels[i].text = inherence.name;
                DalnomexLabelColor.UpdateLabelColor(this.inherenceLabels[i],colorType,false);
                this.inherenceLabels[i].enabled = true;
            }
            
            this.inherenceBase.enabled = true;
            this.inherenceBase.height = INHERENCE_BASE_HEIGHT[inherences.Count];
            this.uiBase.height = UI_BASE_HEIGHT[inherences.Count];
        }
    }
}
