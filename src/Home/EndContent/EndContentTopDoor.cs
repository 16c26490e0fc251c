/*
 * Shows one door on the end-content top. It loads two textures and reveals the background once
 * both have loaded. It colours its side fires and turns them on or off by unlock state, and it
 * opens by scrolling the door texture's UV. Setup stores the detail that btnCollider checks, so a
 * locked door's tap stays disabled. OpenDoor and CloseDoor share doorOpenAnimation, and CloseDoor
 * kills that tween before snapping the UV back.
 */
using UnityEngine;
using DG.Tweening;
using TalsaRa.InvokeExtension;

namespace Home.EndContent
{
    public class EndContentTopDoor : TalsaRa.MonoBehaviourExtend
    {
        #region ===フィールド===

        /// <summary>
        /// Start routes its tap to the parent display's OnClickDoor.
        /// </summary>
        [SerializeField] DalnomexButtonBase _button;     // マップに遷移するボタン
        [SerializeField] TextureAssetLoader _gateTexture;   // "とびらの外"テクスチャ
        [SerializeField] TextureAssetLoader _doorTexture;   // 扉のテクスチャ
        [SerializeField] UISprite _background;              // 背景部分
        [SerializeField] UISprite fireLeft;        // 左の炎
        [SerializeField] UISprite fireRight;        // 右の炎

        /// <summary>ローディング終わった？</summary>
        private int loadEndCount;

        // 扉の開閉アニメーション用
        private Tween doorOpenAnimation;

        /// <summary> 扉の表示用ディテール情報 </summary>
        private Network.EndContentTopDetailInfo _ecDetail;
        /// <summary> 親ディスプレイ </summary>
        private EndContentTopDisplay _display;

        /// <summary> 閉じた時のRect </summary>
        private readonly Rect CLOSE_DOOR_RECT = new Rect(0.0f, 0.0f, 1.0f, 1.0f);

        /// <summary> 開いた時のRect </summary>
        private readonly Rect OPEN_DOOR_RECT = new Rect(0.0f, -1.0f, 1.0f, 1.0f);

        #endregion

        #region ===プロパティ===

        /// <summary> 扉のUVのY位置 </summary>
        private float doorYRect
        {
            get
            {
                // Only the Y offset of the UV rect is read or written. Width and height stay 1, so
                // moving y from 0 to -1 slides the texture a full height, which is the open state.
                return _doorTexture.texture.uvRect.y;
            }
            set
            {
                _doorTexture.texture.uvRect = new Rect(0.0f, value, 1.0f, 1.0f);
            }
        }

        private EndContentTopDisplay display
        {
            get
            {
                // Looked up in the parents on first use and cached; Start relies on it to wire the
                // button.
                if (_display == null)
                {
                    _display = gameObject.GetComponentInParent<EndContentTopDisplay>();
                }
                return _display;
            }
        }

        /// <summary> マップボタンのコライダー有効性 </summary>
        public bool btnCollider
        {
            set
            {
                // Before any Setup, or for an unlocked door, the requested value is applied; a
                // locked door's collider is forced off whatever is requested.
                if (_ecDetail == null || _ecDetail.unlock)
                {
                    // 解禁済みならそのままのステート
                    _button.enabledCollider = value;
                }
                else
                {
                    // 未解禁扉の場合は、無効にする
                    _button.enabledCollider = false;
                }
            }
            get { return _button.enabledCollider; }
        }

        #endregion

        #region ===生成===

        /// <summary> 初期化 </summary>
        private void Start()
        {
            // タップ時のイベントをセットアップ
            loadEndCount = 0; // カウンターのリセット
            _button.onClick = display.OnClickDoor;
            _gateTexture.LoadAsset("img_ui_piece_ec-top", OnLoadEnd);
            _doorTexture.LoadAsset("img_ui_piece_ec-door", OnLoadEnd);
        }

        private void OnLoadEnd(bool s)
        {
            // Both load callbacks count whatever their success flag, so the background appears on
            // the second callback.
            if (++loadEndCount == 2)
            {
                // エンドコンテンツ背景の表示をする
                _background.enabled = true;
            }
        }

        #endregion

        #region ===セットアップ===

        /// <summary> セットアップ </summary>
        public void Setup(Network.EndContentTopDetailInfo ecDetail, System.Action callback = null)
        {
            _ecDetail = ecDetail;

            SetupFire(ecDetail);

            // コールバック実行
            callback.InvokeSafe();
        }

        /// <summary> 炎のセットアップ </summary>
        private void SetupFire(Network.EndContentTopDetailInfo ecDetail)
        {
            // 背景色を設定
            var colorSet = EndContentHelper.GetCharacterColor(ecDetail.ec.characterId);

            // Both fires share the character's colours: Item1 for the top of the gradient, Item2
            // for the bottom.
            fireLeft.gradientTop = fireRight.gradientTop = colorSet.Item1;
            fireLeft.gradientBottom = fireRight.gradientBottom = colorSet.Item2;
            fireLeft.applyGradient = fireRight.applyGradient = true;
            fireLeft.alpha = fireRight.alpha = 1f;
            // Fires show only for unlocked doors.
            fireLeft.gameObject.SetActive(ecDetail.unlock);
            fireRight.gameObject.SetActive(ecDetail.unlock);
        }

        #endregion

        #region ===扉操作===

        /// <summary> 炎のアニメーションを生成する </summary>
        public Sequence CreateFireTween()
        {
            // Both fires are reset to transparent, and the joined tweens fade them to 1 together
            // after a 0.1 s delay.
            fireLeft.alpha = fireRight.alpha = 0f;

            var seq = DOTween.Sequence();
            seq.Join(DOTween.To(() => fireLeft.alpha, a => fireLeft.alpha = a, 1, DalnomexCommonAnimation.LONG_DURATION)
                .SetDelay(0.1f).SetEase(DalnomexCommonAnimation.TRANSPARENT_EASE));
            seq.Join(DOTween.To(() => fireRight.alpha, a => fireRight.alpha = a, 1, DalnomexCommonAnimation.LONG_DURATION)
                .SetDelay(0.1f).SetEase(DalnomexCommonAnimation.TRANSPARENT_EASE));

            return seq;
        }

        /// <summary> マップに遷移する際の扉を開くアニメーション </summary>
        public void OpenDoor()
        {
            //扉が存在した場合
            if (_doorTexture.texture != null)
            {
                //扉の開くアニメーションを開始
                this.doorOpenAnimation = DOTween.To(
                    () => this.doorYRect,
                    (y) => { this.doorYRect = y; },
                    this.OPEN_DOOR_RECT.y,
                    DalnomexCommonAnimation.LONG_DURATION
                ).SetEase(Ease.Linear);
            }
        }

        /// <summary> 扉を閉じる </summary>
        public void CloseDoor()
        {
            // Kills an opening still in progress so it cannot overwrite the closed UV set below.
            if(this.doorOpenAnimation != null)
            {
                this.doorOpenAnimation.Kill();
            }
            //扉が存在した場合
            if (_doorTexture.texture != null)
            {
                //扉のUV情報を閉じた時のRectに合わせる
                _doorTexture.texture.uvRect = CLOSE_DOOR_RECT;
            }
        }

        #endregion
    }
}
