/*
 * Plays the card evolution effect. When the display is enabled, it loads the evolved card image
 * and pins it into a card slot of a Spine skeleton. It then runs a timed sequence of fade,
 * animation, sound effects, voice and a sliding panel, after which a tap moves to the end-content
 * map. HomeDisplayBase drives the order: OnHomeEnableStartCoroutine waits for Initialize, and only
 * then does OnHomeEnableComplete start Play. The parameter read in Initialize supplies both the
 * card ID and the map parameter used on exit.
 */
using TalsaRa;
using DG.Tweening;
using static DalnomexCommonAnimation;
using Spine.Unity;
using System.Collections;
using UnityEngine;
using InvokeExtension = TalsaRa.InvokeExtension;

namespace Home.EndContent
{
    public class EndContentEvolutionDisplay : HomeDisplayBase
    {
        /// <summary>
        /// 画面を黒くするための画像
        /// </summary>
        [SerializeField]
        private UISprite _blackFade;

        /// <summary>
        /// Spineのスケルトンアニメーション
        /// </summary>
        [SerializeField]
        private SkeletonAnimation _spine;

        /// <summary>
        /// ベース部分のポップUI
        /// </summary>
        [SerializeField]
        private UISprite _baseUI;

        /// <summary>
        /// 画像全体を覆うボタン
        /// </summary>
        [SerializeField]
        private UIEventListener _touchScreen;

        private AssetLoader assetLoader;

        private EndContentEvolutionParameter _param;

        public override void OnStart()
        {
            RegisterScene(HomeSceneManager.DisplayState.END_CONTENT_EVOLUTION);
            SetActive(false);
        }

        protected override IEnumerator OnHomeEnableStartCoroutine()
        {
            yield return Initialize();
        }

        protected override void OnHomeEnableComplete()
        {
            StartCoroutine(Play(OnPLayComplete));
        }

        private IEnumerator Initialize()
        {
            // Starts fully black so nothing behind shows while the texture loads; Play fades it
            // out.
            _blackFade.alpha = 1.0f;
            // Parameter.parameter must be an EndContentEvolutionParameter: otherwise the as-cast
            // yields null, and _param is dereferenced right below.
            _param = Parameter.parameter as EndContentEvolutionParameter;

            // The loader is added once and reused on later enables of this display.
            if (assetLoader == null)
            {
                assetLoader = this.AddComponent<AssetLoader>();
            }

            // 完凸後カードをダウンロードする
            Texture2D tex = null;
            assetLoader.LoadMainAsset<Texture2D>(DalnomexResourceDefine.Image.GetCardFull(_param.afterCardId), (success, result) =>
            {
                tex = success ? result : null;
            });
            // If the load fails, tex stays null and the card attachment below is skipped.
            yield return new WaitUntil(() => !assetLoader.IsLoading);

            // On a failed load the tap area is disabled and the panel hidden, but Play still runs
            // afterwards because OnHomeEnableComplete does not check the result.
            if (tex == null)
            {
                SetExecuteButotn(false);
                _baseUI.alpha = 0.0f;
                yield break;
            }

            // Spineにコンポーネントをアタッチして
            var attacher = _spine.gameObject.AddComponent<Spine.Unity.Modules.SpriteAttacher>();

            // 差し替えたいスロットを探す
            var cardSlot = (Spine.Slot)null;
            _spine.Skeleton.Slots.ForEach((slot) =>
            {
                // Matches slot names that contain "/card" after the first character; if several
                // match, the last in slot order wins. The skeleton needs at least one such slot,
                // since cardSlot is dereferenced below.
                if (slot.Data.Name.LastIndexOf("/card") > 0)
                {
                    attacher.slot = slot.Data.Name;
                    cardSlot = slot;
                }
            });

            // アタッチを確定する
            attacher.sprite = Sprite.Create(
                    tex,
                    new Rect(0, 0, tex.width, tex.height),
                    new Vector2(0.5f, 0.5f));
            attacher.Attach();

            // おそらくアスペクト比が1:1.5のテクスチャが来るのでそれに合わせる
            // 使っているspineのデフォルトレイヤーの大きさは1pxが100単位、375px×667pxを想定して作られている
            var cardSlotAttachment = cardSlot.Attachment as Spine.RegionAttachment;
            // Scale 100 with Width and Height in hundredths ties the card to ScreenSize.y. For
            // ScreenSize.y = 1334, Height = 13.34 and Width ≈ 8.89, drawn at 1334 by about 889
            // units, a 1:1.5 ratio. UpdateOffset recomputes vertex offsets from size, scale and
            // rotation, so it must run after all of them are set.
            cardSlotAttachment.ScaleX = cardSlotAttachment.ScaleY = 100.0f;
            var height = ScreenManager.ScreenSize.y / 100.0f;
            cardSlotAttachment.Width = height / 1.5f;
            cardSlotAttachment.Height = height;

            // Rotationの回転 spineを横持ちにしたのでそれに対応するため90度回転、デバイスの向きによって-90度か90度をする必要がある
            cardSlotAttachment.Rotation = -90.0f;

            // 大きさと位置が変わったのをオフセットに反映してください
            cardSlotAttachment.UpdateOffset();

            // 準備完了！
            SetExecuteButotn(false);

            _baseUI.alpha = 0.0f;
        }

        /// <summary>
        ///　演出の開始
        /// </summary>
        /// <param name="onComplete">演出完了時のcallback</param>
        /// <returns></returns>
        private IEnumerator Play(System.Action onComplete)
        {
            // Forces one skeleton update and yields a frame before anything is tweened or
            // animated.
            yield return InitializeSpine();

            // Spineが初期化されるまでは放置しておく

            DOTween.To(() => _blackFade.alpha, (a) => _blackFade.alpha = a, 0.0f, 0.6f);
            // Timeline from here: the black fade runs 0.6 s without being awaited, the animation
            // and first SE start at 0.1 s, the second SE plays at 5.1 s and the voice at 6.1 s,
            // then the panel slides in.
            yield return new WaitForSeconds(0.1f);
            _spine.state.SetAnimation(0, "nomal", false);

            // SEを一通り鳴らして置く
            StartCoroutine(PlaySE());

            yield return new WaitForSeconds(6.0f);

            // 6秒経ったら進化ボイスを再生
            var card = DalnomexDataManager.GetMaster().GetCardInfo(_param.afterCardId);
            // The voice key is built from the evolved card's characterId, so afterCardId must
            // exist in the master card table.
            SoundManager.PlayAssetVoice(string.Format(DalnomexResourceDefine.Voice.CARD_LIMITBREAK_VOICE, card.characterId));

            yield return DalnomexCommonAnimation.CommonTransition.FadeSlideIn(_baseUI, DalnomexCommonAnimation.SlideDirection.BOTTOM).Play().WaitForCompletion();

            // The tap handler is attached only after the slide-in completes, so the map cannot be
            // opened mid-effect.
            SetExecuteButotn(true, () =>
             {
                 // SEは固定
                 SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
                 manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.END_CONTENT_MAP, _param.mapParam);
             });
        }

        /// <summary>
        ///　SE演出
        /// </summary>
        /// <returns>coroutine</returns>
        private IEnumerator PlaySE()
        {
            // Runs alongside Play; its 5 s wait is independent of Play's 6 s wait.
            SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.EVOLUTION01);

            yield return new WaitForSeconds(5.0f);

            SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.EVOLUTION02);
        }

        /// <summary>
        /// Spineの初期化待ち
        /// </summary>
        /// <returns></returns>
        private IEnumerator InitializeSpine()
        {
            _spine.Update();

            // これは現状最速で1Fout
            yield return null;
        }

        /// <summary>
        ///　演出後の処理
        /// </summary>
        private void OnPLayComplete()
        {
            // 特に何もしない
        }

        /// <summary>
        ///　executeボタンを押せるようにする
        /// </summary>
        /// <param name="active">有効にするかしないか</param>
        /// <param name="callback">押されたときのコールバック</param>
        private void SetExecuteButotn(bool active, System.Action callback = null)
        {
            _touchScreen.gameObject.SetActive(active);
            // Clearing onClick first keeps repeated calls from stacking handlers; with no callback
            // the area has no click handler at all.
            _touchScreen.onClick = null;

            if (callback != null)
            {
                _touchScreen.onClick += (gameObject) =>
                {
                    InvokeExtension.InvocationHelper.InvokeSafe(callback);
                };
            }
        }
    }
}
