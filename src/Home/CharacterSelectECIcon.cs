/*
 * Shows one stage marker: an image loaded by index plus a clear mark. The marker is greyed when
 * locked and can be hidden. _textureEnable remembers the last Setup or Disable call, so an image
 * that finishes loading later does not show a marker that was hidden.
 */
namespace Home
{
    using UnityEngine;

    public class CharacterSelectECIcon : MonoBehaviour
    {
        [SerializeField]
        private TextureAssetLoader _stageIcon;

        [SerializeField]
        private UISprite _clearIcon;

        private bool _initialized = false;
        private bool _textureEnable = true;

        private readonly Color32 closeColor = new Color32(155, 155, 155, 255);
        private readonly Color32 openColor = new Color32(255, 255, 255, 255);

        public void Initialize(int index)
        {
            // The index is appended after "0", so index 1 gives an asset name ending in "ec-01".
            // The clear mark stays hidden until Setup runs.
            _stageIcon.LoadAsset("img_ui_piece_ec-0" + index, OnLoadEnd);
            _clearIcon.enabled = false;
        }

        private void OnLoadEnd(bool success)
        {
            // When loading finishes, the texture is shown only if the load succeeded and the
            // latest state is visible.
            _stageIcon.texture.enabled = _textureEnable && success;
        }

        /// <summary>
        /// A locked stage is tinted grey (155,155,155). An unlocked stage uses the image's own
        /// colors.
        /// </summary>
        public void Setup(bool isClear, bool isUnlock)
        {
            if (isUnlock)
            {
                _stageIcon.texture.color = openColor;
            }
            else
            {
                _stageIcon.texture.color = closeColor;
            }

            _stageIcon.texture.enabled = _textureEnable = true;
            _clearIcon.enabled = isClear;
        }

        public void Disable()
        {
            _stageIcon.texture.enabled = _textureEnable = false;
        }
    }
}
