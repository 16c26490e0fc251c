/*
 * Shows one character button in the selection list and switches its lower area between intimacy,
 * ability slots and stage progress. SetupView stores the character id and the decide callback,
 * then draws the face, emblem and name from the character's data. A character the user does not
 * own is darkened, marked empty and disabled. SetViewMode then shows one of three groups or hides
 * the cell entirely. The shared _isEmpty flag decides whether a tap reaches the callback.
 */
namespace Home
{
    using EndContent;
    using Network;
    using UnityEngine;

    /// <summary>
    /// キャラ選択画面で使用するキャラクターアイコンクラス
    /// </summary>
    public class CharacterSelectCell : DalnomexButtonBase, ICharacterSelectCell
    {
        public enum ViewType
        {
            NONE = 0,
            INTIMACY,
            ABILITY,
            EC_TOP,
            EC_STORY
        }

        [SerializeField]
        private UISprite _emblem;

        [SerializeField]
        private UILabel _nameJa;

        [SerializeField]
        private UITexture _charaImage;

        [SerializeField]
        private UILabel _intimacyLevel;

        [SerializeField]
        private UIProgressBar _intimacyGauge;

        [SerializeField]
        private UIPanel _favoritePanel;

        [SerializeField]
        private UILabel _favoriteLabel;

        [SerializeField]
        private TextureAssetLoader _loader;

        [SerializeField]
        private GameObject _intimacyGroup;

        [SerializeField]
        private GameObject _abilityGroup;

        [SerializeField]
        private GameObject _endcontentGroup;

        [SerializeField]
        private CharacterSelectAbilityIcon[] _icons;

        [SerializeField]
        private CharacterSelectECIcon[] _ecIcons;

        [SerializeField]
        private GameObject _ecLocked;

        protected string _characterId;

        private System.Action<string> _onCharacterDecide;

        /// <summary>
        /// While true, a tap does not call _onCharacterDecide. It is set by UpdateView and cleared
        /// when stage progress is shown.
        /// </summary>
        private bool _isEmpty;

        private void OnDestroy()
        {
            // Releases the face texture that _loader loaded.
            _loader.Unload();
        }

        public virtual void SetupView(Network.CharacterInfo cInfo, System.Action<string> onSelect)
        {
            _characterId = cInfo.characterId;
            _onCharacterDecide = onSelect;
            // The favorite badge starts hidden here. Only SetFavoritePanel shows it again.
            _favoritePanel.gameObject.SetActive(false);
            UpdateView(cInfo);
        }

        protected virtual void UpdateView(Network.CharacterInfo cInfo)
        {
            _loader.LoadAsset(DalnomexResourceDefine.Image.GetCharacterFace(cInfo.assetId), null);
            _emblem.spriteName = DalnomexResourceDefine.Image.GetTeamIcon(cInfo.team);

            UserCharacterInfo myCharacterInfo = DalnomexDataManager.GetUser().GetUserCharacter(cInfo.characterId);
            // If the user does not own the character, the face is drawn black at 30% opacity, with
            // a placeholder name and level 0. The button is also disabled.
            if (myCharacterInfo == null)
            {
                _isEmpty = true;

                _charaImage.color = Color.black;
                _charaImage.alpha = 0.3f;
                _nameJa.text = Localize.Get("charalist.member.noname");
                _intimacyLevel.text = Localize.Get("storymap.intimacy_level", new object[] { 0 });
                _intimacyGauge.value = 0;

                Disable();
            }
            else
            {
                _isEmpty = false;

                _nameJa.text = cInfo.name.ja;

                _charaImage.alpha = 1f;
                _charaImage.color = Color.white;
                _intimacyLevel.text = Localize.Get("storymap.intimacy_level", new object[] { myCharacterInfo.intimacy.level });    // 描画するレベル
                _intimacyGauge.value = myCharacterInfo.intimacy.progress;

                // Owned characters start in intimacy mode. A later SetViewMode call can change
                // that.
                SetViewMode(ViewType.INTIMACY);
            }
        }

        public virtual void SetViewMode(ViewType viewType)
        {
            if (viewType == ViewType.INTIMACY)
            {
                _intimacyGroup.SetActive(true);
                _abilityGroup.SetActive(false);
                _endcontentGroup.SetActive(false);
            }
            else if (viewType == ViewType.ABILITY)
            {
                _intimacyGroup.SetActive(false);
                _abilityGroup.SetActive(true);
                _endcontentGroup.SetActive(false);

                var userChara = DalnomexDataManager.GetUser().GetUserCharacter(_characterId);
                // Goes through slot indexes 0 to ABILITY_SET_MAX - 1, so _icons needs at least
                // that many entries. A slot the character has not filled, or a character the user
                // does not own, gives an empty icon.
                for (int i = 0; i < GameDefine.ABILITY_SET_MAX; i++)
                {
                    if (userChara != null && userChara.ability.ContainsKey(i))
                    {
                        _icons[i].UpdateView(DalnomexDataManager.GetUser().GetUserAbility(userChara.ability[i]));
                    }
                    else
                    {
                        _icons[i].UpdateView(null);
                    }
                }
            }
            else if (viewType == ViewType.EC_TOP || viewType == ViewType.EC_STORY)
            {
                _intimacyGroup.SetActive(false);
                _abilityGroup.SetActive(false);
                _endcontentGroup.SetActive(true);
                UpdateEndContentView(viewType);
            }
            else if (viewType == ViewType.NONE)
            {
                // NONE makes the cell invisible and disabled. It is used for list positions that
                // have no character data.
                widget.alpha = 0;
                Disable();
            }
        }

        public void SetFavoritePanel(int number)
        {
            // Only numbers from 1 to FAVORITE_MENBER_MAX show the badge. Any other value leaves
            // the badge as it was.
            if (number > 0 && number <= GameDefine.FAVORITE_MENBER_MAX)
            {
                _favoritePanel.gameObject.SetActive(true);
                _favoriteLabel.text = Localize.Get("favorite.character.number", new object[] { number });
            }
        }

        private void UpdateEndContentView(ViewType viewType)
        {
            // First resets every stage icon: it loads the image for its 1-based index and hides
            // it. This way any early return leaves all icons hidden.
            for (int i = 0; i < _ecIcons.Length; i++)
            {
                _ecIcons[i].Initialize(i + 1);
                _ecIcons[i].Disable();
            }

            var info = EndContentHelper.GetEndContentByCharacterId(_characterId);

            // The locked overlay is shown only when the character has no end-content entry.
            _ecLocked.SetActive(info == null);

            if (info == null)
            {
                Disable();
                return;
            }
            else if(viewType == ViewType.EC_STORY && !DalnomexDataManager.GetUser().HasCharacter(_characterId))    // EC1ルート表示でキャラクターを持っていないならReturn
            {
                Disable();
                return;
            }

            // Makes the cell selectable here, even for a character that UpdateView marked empty.
            // In EC_TOP mode this covers characters the user does not own.
            _isEmpty = false;

            var ecd = DalnomexDataManager.GetEndContentData();
            // Stage ids are matched to icons by position, so ecids needs at least as many entries
            // as _ecIcons.
            var ecids = DalnomexDataManager.GetMaster().GetEndContentStages(info.id);

            for (int s = 0; s < _ecIcons.Length; s++)
            {
                var stage = ecd.GetStage(ecids[s].ecStageId);

                // A stage with no user data is shown as neither cleared nor unlocked.
                _ecIcons[s].Setup((stage != null) ? stage.isCleared : false, stage != null && stage.unlock);
            }

            Enabled();
        }

        /// <summary>
        /// Passes the character id on only when the cell holds a selectable character and a
        /// callback was given.
        /// </summary>
        protected override void OnClickPreTask()
        {
            if (!_isEmpty && _onCharacterDecide != null)
            {
                _onCharacterDecide(_characterId);
            }
        }

        public void SetActiveCollider(bool active)
        {
            enabledCollider = active;
        }
    }
}
