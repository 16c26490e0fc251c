/*
 * Fills the header labels from a profile's favourite character. The name comes from the master
 * character data, and the intimacy level, gauge and total come from the profile. Fixed captions
 * are set once in Start.
 */
using UnityEngine;
using Network;

namespace Home.Profile
{
    public class MyProfileHeader : ContentsBase
    {
        [SerializeField] private UILabel _favoriteLbl = null;

        [SerializeField] private UILabel _characterNameLbl = null;

        [SerializeField] private UILabel _characterNameEngLbl = null;

        [SerializeField] private UILabel _intimacyLabel = null;

        [SerializeField] private UILabel _intimacyLevelLbl = null;

        [SerializeField] private UIProgressBar _intimacyGaugeBar = null;

        [SerializeField] private UILabel _intimacyTotalLbl = null;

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
            string charaID = profileInfo.favorite.characterId;
            // With no favourite id, or no master entry for it, the error is logged and every label
            // keeps its previous text.
            if (charaID == null)
            {
                Debug.LogError("not found favorite characterId");
                return;
            }

            Network.CharacterInfo characterInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(charaID);
            if (characterInfo == null)
            {
                Debug.LogError("not found CharacterInfo");
                return;
            }

            // The Japanese and English names go to separate labels.
            UpdateCharacterName(characterInfo.name.ja);
            UpdateCharacterNameEng(characterInfo.name.en);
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
            // The level is placed into the localized format string as its only argument.
            _intimacyLevelLbl.text = Localize.Get("profile.intimacy.level", new object[] { intimacyLevel });
        }

        public void UpdaeIntimacyGaugeBar(ProfileFavoriteIntimacyInfo intimacy)
        {
            // The gauge takes the progress value as it is.
            _intimacyGaugeBar.value = intimacy.progress;
        }

        private void UpdateIntimacyTotal(int intimacyTotal)
        {
            // The total shown is the raw intimacy exp number.
            _intimacyTotalLbl.text = intimacyTotal.ToString();
        }
    }
}
