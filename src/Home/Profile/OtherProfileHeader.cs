/*
 * Fills the other-profile header with the favorite character's Japanese and English names and its
 * intimacy level, gauge and total. Start sets the two fixed captions once. Each UpdateUI call
 * looks the character up in master data by the favorite's character ID and rewrites the other
 * labels.
 */
using Network;
using UnityEngine;

namespace Home.Profile
{
    public class OtherProfileHeader : ContentsBase
    {
        #region SerializeField
        [SerializeField]
        private UILabel _favoriteLbl;

        [SerializeField]
        private UILabel _characterNameLbl;

        [SerializeField]
        private UILabel _characterNameEngLbl;

        [SerializeField]
        private UILabel _intimacyLabel;

        [SerializeField]
        private UILabel _intimacyLevelLbl;

        [SerializeField]
        private UIProgressBar _intimacyGaugeBar;

        [SerializeField]
        private UILabel _intimacyTotalLbl;
        #endregion

        private void Start()
        {
            _favoriteLbl.text = Localize.Get("common_favorite.name");
            _intimacyLabel.text = Localize.Get("common_intimacy.name");
        }

        public void UpdateUI(ProfileInfo info)
        {
            BuildView(info);
        }

        private void BuildView(ProfileInfo profileInfo)
        {
            var characterId = profileInfo.favorite.characterId;
            // If the character ID is null or master data has no entry, it logs and returns, and
            // the labels keep their previous text.
            if (characterId == null)
            {
                Debug.LogError("not found favorite characterId");
                return;
            }

            Network.CharacterInfo characterInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(characterId);
            if (characterInfo == null)
            {
                Debug.LogError("not found CharacterInfo");
                return;
            }

            UpdateCharacterName(characterInfo.name.ja);
            UpdateCharacterNameEng(characterInfo.name.en);
            // Level, gauge and total all come from the same favorite.intimacy record; the total
            // label shows its exp value.
            UpdateIntimacyLevel(profileInfo.favorite.intimacy.level);
            UpdaeIntimacyGaugeBar(profileInfo.favorite.intimacy);
            UpdateIntimacyTotal(profileInfo.favorite.intimacy.exp);
        }

        private void UpdateCharacterName(string characterName)
        {
            _characterNameLbl.text = characterName;
        }

        private void UpdateCharacterNameEng(string characterNameEng)
        {
            _characterNameEngLbl.text = characterNameEng;
        }

        private void UpdateIntimacyLevel(int intimacyLevel)
        {
            _intimacyLevelLbl.text = Localize.Get("profile.intimacy.level", intimacyLevel);
        }

        public void UpdaeIntimacyGaugeBar(ProfileFavoriteIntimacyInfo intimacy)
        {
            // The progress value is assigned as is, so it is expected in the bar's 0-to-1 range.
            _intimacyGaugeBar.value = intimacy.progress;
        }

        private void UpdateIntimacyTotal(int intimacyTotal)
        {
            _intimacyTotalLbl.text = intimacyTotal.ToString();
        }
    }
}
