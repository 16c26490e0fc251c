/*
 * Small bonus panel that shows the next draw's extra reward either as a loaded texture or as a
 * reward thumbnail with an optional step label. Each SetView overload makes one of the texture
 * loader and the icon object visible and hides the other. The thumbnail controller is created on
 * the first reward view and reused after that.
 */
using System;
using UnityEngine;
using TalsaRa;

namespace Home.Gacha
{
    /// <summary>
    /// ガチャ結果おまけ演出
    /// </summary>
    public class GachaResultOmakeInfo : MonoBehaviourExtend
    {
        // ステップ数のラベル
        [SerializeField] private UILabel _stepLabel;
        // アイコン用
        [SerializeField] private GameObject _icon;
        // テクスチャ用
        [SerializeField] private TextureAssetLoader _textureLoader;

        // アイコンの制御コントローラ
        private DalnomexThumbnailController _controller;

        // アイコンの重なり順
        private const int ICON_DEPTH = 5;

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        // おこぼれ情報の更新
        public void SetView(Dalnomex.Api.RewardDto dto, int step)
        {
            _textureLoader.gameObject.SetActive(false);
            _icon.SetActive(true);

            // A positive step shows the localized step label and shrinks and lowers the icon. For
            // example, step 3 gives size 60 at y -8.2, while step 0 gives an empty label and size
            // 82 at y 1.2.
            bool existsStep = step > 0;

            _stepLabel.text = existsStep ? Localize.Get("gacha.step", step) : String.Empty;

            if (_controller == null) {
                // Created once on the icon object and reused by later calls.
                _controller = DalnomexThumbnailController.Create(_icon, DalnomexThumbnailController.ThumbSize.SIZE_L);
            }
            _controller.SetSize(existsStep ? 60 : 82);
            _controller.SetLocalPositionY(existsStep ? -8.2f : 1.2f);
            _controller.ActiveBackground(true);
            _controller.SetDepth(ICON_DEPTH);

            _controller.UpdateReward(dto);
            _controller.UpdateRewardExpand(dto);
        }

        public void SetView(string resourceId)
        {
            _textureLoader.gameObject.SetActive(true);
            _icon.SetActive(false);

            // The texture view has no step, so any label left by the reward view is cleared.
            _stepLabel.text = String.Empty;

            _textureLoader.LoadAsset(resourceId);
        }
    }
}
