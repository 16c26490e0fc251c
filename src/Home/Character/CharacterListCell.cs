/*
 * Represents one character portrait in the list. It records whether the user owns the character
 * and whether it is new or has an unread story, loads the full image asynchronously, and forwards
 * taps and story-button presses with the character id. While OnFirstImageLoaded is set, a finished
 * load only reports back to the list, which then drives the fade and button display. Later loads
 * fade the image in and show the badges themselves.
 */
using UnityEngine;
using System;
using Network;
using DG.Tweening;

namespace Home.Character
{
    public class CharacterListCell : DalnomexButtonBase
    {
        private const float			APPEAR_ANM_DURATION = 0.2f;
        private const int           CHARACTER_CELL_WIDTH = 220;

        [SerializeField]
        UIWidget        _cWidget = null;

        [SerializeField]
        UITexture       _charaImage = null;
        [SerializeField]
        TextureAssetLoader _imageLoader = null;
        [SerializeField]
        UIWidget        _imageWidget = null;
        [SerializeField]
        UISprite        _newIcon = null;
        [SerializeField]
        DalnomexButtonBase  _storyBtn = null;

        public string CharacterId { get; private set; }
        public bool IsNew{get; private set;}
        public bool HasNewStory { get; private set; }
        public bool IsUnknown { get; private set; }
        public Action<string> ClickAction { get; set; }
        public Action<string> ReadAction { get; set; }
        public Action OnFirstImageLoaded { get; set; }

        public int ContentWidth { get { return CHARACTER_CELL_WIDTH; } }
        public UIWidget ImageWidget{ get{ return _imageWidget; } }

        protected override bool isPressChangeColor{ get { return false; } }

        public void SetupCellParam(Network.CharacterInfo cInfo)
        {
            // The cell is hidden and its badges are turned off on every setup, because the list
            // calls this again on existing cells when they change character.
            ImageWidget.alpha = 0f;
            _storyBtn.onClick = _OnReadAction;
            CharacterId = cInfo.characterId;
            _newIcon.gameObject.SetActive(false);
            _storyBtn.gameObject.SetActive(false);
            var uChar = DalnomexDataManager.GetUser().GetUserCharacter(CharacterId);
            // An unowned character is marked unknown. It is drawn as a dim silhouette, and a tap
            // on it only plays an error sound.
            if(uChar == null)
            {
                IsNew   = false;
                HasNewStory = false;
                IsUnknown    = true;
            }
            else
            {
                IsNew = uChar.isNew;
                HasNewStory = uChar.hasNewStory;
                IsUnknown = false;
            }
            _imageLoader.LoadAsset(DalnomexResourceDefine.Image.GetCharacterFull(cInfo.assetId) , OnTextureLoaded);
        }

        public void DispButtons()
        {
            _newIcon.gameObject.SetActive(IsNew);
            _storyBtn.gameObject.SetActive(HasNewStory);
        }

        protected void OnTextureLoaded(bool success)
        {
            // Unknown characters are drawn black at 0.3 alpha, owned ones plain at full alpha. The
            // tint is set even when loading failed.
            _charaImage.color = IsUnknown ? Color.black : Color.white;
            _charaImage.alpha = IsUnknown ? 0.3f : 1f;
            if(success)
                _charaImage.enabled = true;
            // The callback is cleared after one call, so only the first load reports to the list.
            if(OnFirstImageLoaded != null)
            {
                OnFirstImageLoaded();
                OnFirstImageLoaded = null;
            }
            else
            {
              	// Loads after the first one, such as those caused by scrolling, fade in here and
              	// show the badges when the fade ends.
              	var seq = DalnomexCommonAnimation.CommonTransition.FadeIn(ImageWidget);
                seq.AppendCallback(DispButtons);
                seq.Play();
            }
        }

        protected override void OnClickPreTask()
        {
            if(IsUnknown)
            {
                TalsaRa.SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME
                    , DalnomexResourceDefine.SE.Common.ERROR);
                return;
            }

            // With no ClickAction set, a tap on a known character does nothing, not even a sound.
            if(ClickAction != null)
            {
                TalsaRa.SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME
                    , DalnomexResourceDefine.SE.Common.OK);
                ClickAction(CharacterId);
            }
        }

        void _OnReadAction()
        {
            // Unknown characters get no story action, and unlike a tap no sound is played.
            if(IsUnknown)
            {
                return;
            }

            if(ReadAction != null)
                ReadAction(CharacterId);
        }
    }
}
