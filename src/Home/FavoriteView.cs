/*
 * View for the favorite characters. Slot 0 shows a full-body image with Japanese and English name
 * labels, and later slots show face icons with a name label and a base sprite. SetView fills up to
 * GameDefine.FAVORITE_MENBER_MAX slots from a list, and slots past the list's end get the empty
 * look. The button setters wire taps back to the caller with a slot index. PlayStartAnim slides
 * every character widget in at once.
 */
using TalsaRa;
using DG.Tweening;
using Dalnomex.Api;
using Network;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using static DalnomexCommonAnimation;

namespace Home
{
    public class FavoriteView : MonoBehaviourExtend
    {
        /// <summary>
        /// Every button in this array reports slot 0, so several controls can open the first slot.
        /// </summary>
        [SerializeField] private DalnomexButtonBase[] _chara1ChangeButton;
        [SerializeField] private DalnomexButtonBase _chara2ChangeButton;
        [SerializeField] private DalnomexButtonBase _chara3ChangeButton;
        [SerializeField] private DalnomexButtonBase _chara4ChangeButton;
        [SerializeField] private DalnomexButtonBase _clearButton;
        [SerializeField] private DalnomexButtonBase _confirmButton;
        [SerializeField] private TextureAssetLoader _charaFull;
        /// <summary>
        /// Face slot 0 matches list position 1, because position 0 goes to the full-body image.
        /// </summary>
        [SerializeField] private TextureAssetLoader[] _charaFaces;
        [SerializeField] private UILabel _chara1JaNameLabel;
        [SerializeField] private UILabel _chara1EnNameLabel;
        [SerializeField] private UILabel _chara1EmptyLabel;
        [SerializeField] private UILabel[] _charaNameLabels;
        [SerializeField] private UISprite[] _charaBaseSprite;
        [SerializeField] private UIWidget[] _characters;

        /// <summary>
        /// 表示初期化
        /// お気に入りキャラを設定する
        /// </summary>
        /// <param name="characterInfoList"></param>
        public void SetView(List<Network.CharacterInfo> characterInfoList)
        {
            // For example, with a maximum of 4 and a two-item list: i=0 fills the full image from
            // list[0], i=1 fills face slot 0 from list[1], and i=2 and i=3 clear face slots 1 and
            // 2.
            for (var i = 0; i < GameDefine.FAVORITE_MENBER_MAX; i++)
            {
                if (i < characterInfoList.Count)
                {
                    if (i == 0)
                    {
                        SetFullCharacter(characterInfoList[i]);
                    }
                    else
                    {
                        SetFaceCharacter(characterInfoList[i], i - 1);
                    }
                }
                else
                {
                    if (i == 0)
                    {
                        SetFullCharacter(null);
                    }
                    else
                    {
                        SetFaceCharacter(null, i - 1);
                    }
                }
            }
        }

        public void SetCharaButton(Action<int> action)
        {
            foreach (var button in _chara1ChangeButton)
            {
                // Assigned with =, so each call replaces the handler instead of adding to it. Each
                // lambda fixes its own slot index.
                button.onClick = () => action(0);
            }

            _chara2ChangeButton.onClick = () => action(1);
            _chara3ChangeButton.onClick = () => action(2);
            _chara4ChangeButton.onClick = () => action(3);
        }

        public void SetClearButton(Action action)
        {
            _clearButton.onClick = action;
        }

        public void SetConfirmButton(Action action)
        {
            _confirmButton.onClick = action;
        }

        public void SetAllCharaEmpty()
        {
            SetFullCharacter(null);
            // Clears by the number of face loaders rather than by the favorite maximum.
            for (var i = 0; i < _charaFaces.Length; i++)
            {
                SetFaceCharacter(null, i);
            }
        }

        private void SetFullCharacter(Network.CharacterInfo info)
        {
            SetFullCharacterTexture(info);
            if (info != null)
            {
                _chara1JaNameLabel.enabled = true;
                _chara1EnNameLabel.enabled = true;
                _chara1EmptyLabel.enabled = false;
                // info.name must be non-null whenever info is given.
                _chara1JaNameLabel.text = info.name.ja;
                _chara1EnNameLabel.text = info.name.en;
            }
            else
            {
                _chara1JaNameLabel.enabled = false;
                _chara1EnNameLabel.enabled = false;
                _chara1EmptyLabel.enabled = true;
            }
        }

        private void SetFaceCharacter(Network.CharacterInfo info, int index)
        {
            SetFaceCharacterTexture(info, index);
            if (info != null)
            {
                // Both label and sprite arrays are bounds-checked. A slot beyond them still gets
                // its texture update, which has its own guard.
                if (index < _charaNameLabels.Length && index < _charaBaseSprite.Length)
                {
                    _charaNameLabels[index].enabled = true;
                    _charaNameLabels[index].text = info.name.ja;
                    // The base sprite switches between the filled look and the empty look.
                    _charaBaseSprite[index].spriteName = "btn_b_text";
                }
            }
            else
            {
                if (index < _charaNameLabels.Length && index < _charaBaseSprite.Length)
                {
                    _charaNameLabels[index].enabled = false;
                    _charaBaseSprite[index].spriteName = "btn_g_text";
                }
            }
        }

        private void SetFullCharacterTexture(Network.CharacterInfo info)
        {
            // Null info loads the common asset, so an empty slot still shows a placeholder image.
            string path = DalnomexResourceDefine.Image.GetCharacterFull(info == null ? DalnomexResourceDefine.Image.GetComAssetName() : info.assetId);
            // Hidden while loading and re-enabled only on success, so a failed load leaves the
            // slot blank.
            _charaFull.texture.enabled = false;
            _charaFull.LoadAsset(
                path,
                (isSuccess) =>
                {
                    _charaFull.texture.enabled = isSuccess;
                }
            );
        }

        private void SetFaceCharacterTexture(Network.CharacterInfo info, int index)
        {
            if (index < _charaFaces.Length)
            {
                string path = DalnomexResourceDefine.Image.GetCharacterFace(info == null ? DalnomexResourceDefine.Image.GetComAssetName() : info.assetId);
                _charaFaces[index].texture.enabled = false;
                _charaFaces[index].LoadAsset(
                    path,
                    (isSuccess) =>
                    {
                        // The lambda captures the index parameter, so each load callback updates
                        // its own slot.
                        _charaFaces[index].texture.enabled = isSuccess;
                    }
                );
            }
        }

        public void SetActiveConfirmButton(bool active)
        {
            if (active == true)
            {
                // Enabled() and Disable() change the button's state, and the alpha change makes
                // that visible, dimming it to half when disabled.
                _confirmButton.Enabled();
                _confirmButton.widget.alpha = 1;
            }
            else
            {
                _confirmButton.Disable();
                _confirmButton.widget.alpha = 0.5f;
            }
        }

        public void PlayStartAnim()
        {
            // Every tween is inserted at time 0, so the full image and all character widgets
            // animate in parallel.
            var seq = DOTween.Sequence();
            seq.Insert(
                0f,
                DalnomexCommonAnimation.CommonTransition.FadeSlideIn(_charaFull.texture, DalnomexCommonAnimation.SlideDirection.LEFT)
            );

            foreach (var widget in _characters)
            {
                seq.Insert(
                    0f,
                    DalnomexCommonAnimation.CommonTransition.FadeSlideIn(widget, DalnomexCommonAnimation.SlideDirection.BOTTOM)
                );
            }

            seq.Play();
        }
    }
}
