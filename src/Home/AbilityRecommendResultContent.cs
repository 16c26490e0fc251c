/*
 * Builds the result list of the ability recommendation: one cell per character, stacked
 * vertically, each with a face, a team emblem, a name, its ability icons and, on the first cell, a
 * leader mark. SetContent loads the cells from a prefab and places them. Each cell loads its face
 * texture through its own loader and unloads it when destroyed.
 */
using TalsaRa;
using Network;
using System.Collections.Generic;
using UnityEngine;

namespace Home
{
    public class AbilityRecommendResultCell : MonoBehaviourExtend
    {
        [SerializeField]
        private UISprite _emblem;

        [SerializeField]
        private UILabel _nameJa;

        [SerializeField]
        private UIWidget _leaderLabel;

        [SerializeField]
        private UITexture _charaImage;

        [SerializeField]
        private TextureAssetLoader _loader;

        [SerializeField]
        private GameObject[] _iconParents;

        private void OnDestroy()
        {
            _loader.Unload();
        }

        public virtual void SetupView(UserCharacterAbilityInfo info, bool isLeader)
        {
            _leaderLabel.gameObject.SetActive(isLeader);
            var characterInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(info.characterId);
            _loader.LoadAsset(DalnomexResourceDefine.Image.GetCharacterFace(characterInfo.assetId), null);
            _emblem.spriteName = DalnomexResourceDefine.Image.GetTeamIcon(characterInfo.team);
            _nameJa.text = characterInfo.name.ja;
            _charaImage.alpha = 1.0f;
            _charaImage.color = Color.white;

            // Icons go to the parent chosen by each ability's position field, not by list order,
            // and at most ABILITY_SET_MAX are placed.
            for (int i = 0; i < GameDefine.ABILITY_SET_MAX; i++)
            {
                if (i < info.abilities.Count)
                {
                    SetIcon(_iconParents[info.abilities[i].position], info.abilities[i].info);
                }
            }
        }

        /// <summary>
        /// A thumbnail is created even for null info, which is then hidden rather than left out.
        /// Its collider is off, so the icons are display only.
        /// </summary>
        private void SetIcon(GameObject iconParent, UserAbilityInfo info)
        {
            DalnomexThumbnailController abilityIcon = DalnomexThumbnailController.Create(iconParent, 54);
            abilityIcon.SetDepth(6);
            abilityIcon.button.SetActiveCollider(false);
            if (info != null)
            {
                abilityIcon.UpdateAbility(info);
                abilityIcon.gameObject.SetActive(true);
            }
            else
            {
                abilityIcon.gameObject.SetActive(false);
            }
        }
    }

    public class AbilityRecommendResultContent : MonoBehaviourExtend
    {
        private const float CELL_INTERVAL = 154;

        [SerializeField]
        private UILabel messageLabel;

        public static AbilityRecommendResultContent Create(GameObject parent)
        {
            var obj = Instantiate(Resources.Load<AbilityRecommendResultContent>("Prefabs/Window/AbilityRecommend/AbilityRecommendResultContent"));
            obj.MoveParentWithLocalTransform(parent);
            obj.SetLayer(parent.layer);
            return obj;
        }

        public void SetContent(bool setAll, List<UserCharacterAbilityInfo> info)
        {
            messageLabel.text = Localize.Get("home.card_deck.recommend.ability.result.message");
            if (setAll)
            {
                messageLabel.text += "\n" + Localize.Get("home.card_deck.recommend.ability.result.message2");
            }

            for (int i = 0; i < info.Count; i++)
            {
                var cell = Instantiate(Resources.Load<AbilityRecommendResultCell>("Prefabs/Window/AbilityRecommend/AbilityRecommendResultCell"));
                cell.MoveParentWithLocalTransform(gameObject);
                cell.SetLayer(gameObject.layer);
                // Only the first entry gets the leader mark.
                cell.SetupView(info[i], i == 0);
                // The spacing is CELL_INTERVAL and 77 is half of it, so the column stays centered
                // at y = 57 whatever the count: three cells sit at 211, 57 and -97.
                cell.gameObject.transform.localPosition = new Vector3(0, -20 + (77 * info.Count) - i * CELL_INTERVAL, 0);
            }
        }
    }
}
