/*
 * Base class for battle toggle buttons that keep an on/off value and show it with two icon roots.
 * Subclasses supply where the value lives through IsOn. Initialize must run first: it sets whether
 * the button is allowed, shows or hides the lock visuals, and refreshes the icons. A click on an
 * allowed button flips IsOn, redraws the icons and plays a sound. A click on a blocked button only
 * flashes the disabled notice and plays an error sound.
 */
using TalsaRa;
using DG.Tweening;
using UnityEngine;

namespace Game
{
    public abstract class AbstBattleUIToggleButton : DalnomexButtonBase
    {
        // 有効時に表示するアイコンのルートオブジェクト
        [SerializeField]
        protected UIWidget _onRoot;

        // 無効時に表示するアイコンのルートオブジェクト
        [SerializeField]
        protected UIWidget _offRoot;

        // ボタンが無効であることを通知する文字などのルートオブジェクト
        [SerializeField]
        protected UIWidget _disableNotice;

        // ボタンが無効であることを示すアイコンのルートオブジェクト
        [SerializeField]
        protected UIWidget _lockIcon;

        /// <summary>
        /// Whether clicks may change the value; set only by Initialize, and it defaults to false
        /// until then.
        /// </summary>
        protected bool _allowButton;

        /// <summary>
        /// Subclasses read and write the stored setting here; setting it is expected to persist the
        /// new value.
        /// </summary>
        public abstract bool IsOn { get; set; }

        /// <summary>初期化設定</summary>
        /// <param name="enableButton">スイッチを有効にするか？</param>
        public virtual void Initialize(bool enableButton)
        {
            _allowButton = enableButton;

            // The notice and lock icon are shown exactly when the button is not allowed.
            var flag = !_allowButton;

            MonoBehaviourExtend.SetActiveGameObjectByComponent(_disableNotice, flag);
            MonoBehaviourExtend.SetActiveGameObjectByComponent(_lockIcon, flag);

            UpdateButton();
        }

        /// <summary>ボタンの表示を現在の設定に合わせて更新する</summary>
        public virtual void UpdateButton()
        {
            // A blocked button always shows the off icon, even if the stored value is on.
            var isOn = this.IsOn && _allowButton;

            MonoBehaviourExtend.SetActiveGameObjectByComponent(_onRoot, isOn);
            MonoBehaviourExtend.SetActiveGameObjectByComponent(_offRoot, !isOn);
        }

        protected override void OnClickPreTask()
        {
            base.OnClickPreTask();

            // A blocked click leaves IsOn unchanged.
            if (!_allowButton)
            {
                if (_disableNotice != null)
                {
                    // フェードインしてしばらく待った後にフェードアウトする
                    _disableNotice.DOKill(true);
                    var seq = DOTween.Sequence();
                    seq.Append(DOTween.To(() => _disableNotice.alpha, a => _disableNotice.alpha = a, 1.0f, 0.3f).SetEase(Ease.OutQuad));
                    seq.AppendInterval(1.0f);
                    seq.Append(DOTween.To(() => _disableNotice.alpha, a => _disableNotice.alpha = a, 0f, 0.3f).SetEase(Ease.Linear));
                    seq.SetUpdate(true);
                    seq.SetTarget(_disableNotice).OnComplete(() => seq.SetTarget(null)).Play();
                }

                SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.ASSET_NAME, DalnomexResourceDefine.SE.Common.ERROR);
                return;
            }

            // The value is written first, so UpdateButton reads the new state.
            IsOn = !IsOn;

            UpdateButton();

            if (this.playSEType == ButtonSEType.NONE) // 特殊SEの指定が無い時のみ
            {
                SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.ASSET_NAME, DalnomexResourceDefine.SE.Common.OK);
            }
        }
    }
}
