/*
 * Holds what a card detail view needs to show one card, with one factory for each source:
 * user-owned, album, supporter, friend or others, gacha result and card info. Each factory fills
 * only the fields that matter for its source, and every other field keeps its default of 0, null
 * or false. The setters are private, so after creation only FixUserParam and ChangeLockStatus
 * change a parameter.
 */
using UnityEngine;
using System.Collections.Generic;
using Network;
using TalsaRa;

namespace Home.CardDetail
{
	public class CardDetailModuleParameter : IDisplayChangeParameter
    {
        public CardDetailModuleType type{get; private set;}
        public CardInfo card { get; private set; }
        public List<CardInfo> evolutionCards { get; private set; }
        public string userCardId { get; private set; }
        public int level { get; private set; }
        public int exp { get; private set; }
        public int phase { get; private set; }
        public List<int> skillLevels { get; private set; }
        public bool locked { get; private set; }
        public bool isNew  { get; private set; }


        /// <summary>
        /// Takes a snapshot of the user card. FixUserParam refreshes it later using userCardId.
        /// </summary>
        public static CardDetailModuleParameter CreateUserCardParam(UserCardInfo userCard)
        {
            CardDetailModuleParameter param = new CardDetailModuleParameter();

            param.type = CardDetailModuleType.USER;
            param.card = userCard.masterCard;
            param.userCardId = userCard.id;
            param.level = userCard.level;
            param.exp = userCard.exp;
            param.phase = userCard.phase;
            param.skillLevels = userCard.skillLevels.GetList();
            param.locked = userCard.locked;
            return param;
        }

        /// <summary>
        /// Does nothing unless this is a user card with an id. If the user no longer owns the card,
        /// it clears the id and becomes SUPPORTER but keeps its earlier values. Otherwise it
        /// reloads every user field.
        /// </summary>
        public void FixUserParam()
        {
            if( string.IsNullOrEmpty(userCardId) || type != CardDetailModuleType.USER )
            {
                return;
            }

            var userCard = DalnomexDataManager.GetUser().GetUserCard(userCardId);

            if( userCard == null )
            {
                userCardId = null;
                type = CardDetailModuleType.SUPPORTER;
                return;
            }

            card = userCard.masterCard;
            userCardId = userCard.id;
            level = userCard.level;
            exp = userCard.exp;
            phase = userCard.phase;
            skillLevels = userCard.skillLevels.GetList();
            locked = userCard.locked;
        }

        /// <summary>
        /// Album cards show their maximum skill levels and the chain of cards they evolve into.
        /// </summary>
        public static CardDetailModuleParameter CreateAlbumCardParam(CardInfo card)
        {
            CardDetailModuleParameter param = new CardDetailModuleParameter();

            param.type = CardDetailModuleType.ALBUM;
            param.card = card;
            param.skillLevels = card.skills.GetMaxSkillLevelList();
            param.evolutionCards = null;

            var evoInfo = DalnomexDataManager.GetMaster().GetCardEvolutionByCardId(card.cardId);

            // Walks the chain one link at a time. For A → B → C, A's entry names B, so B is added,
            // and B's entry names C, so C is added. C has no entry, so the list ends as [B, C].
            // The walk also stops at a next id that is missing from the master data. A card with
            // no evolution entry leaves the list null.
            if( evoInfo != null)
            {
                CardInfo next = null;

                param.evolutionCards = new List<CardInfo>();

                do
                {
                    next = DalnomexDataManager.GetMaster().GetCardInfo(evoInfo.nextCardId);
                    if(next != null)
                    {
                        param.evolutionCards.Add(next);
                        evoInfo = DalnomexDataManager.GetMaster().GetCardEvolutionByCardId(next.cardId);
                    }
                    else
                    {
                        evoInfo = null;
                    }
                }while( evoInfo != null );
            }

            return param;
        }

        /// <summary>
        /// No userCardId is set, so the enhance and limit break paths that depend on USER and an id
        /// stay unavailable.
        /// </summary>
        public static CardDetailModuleParameter CreateSupporterCardParam(UserCardInfo userCard)
        {
            CardDetailModuleParameter param = new CardDetailModuleParameter();

            param.type = CardDetailModuleType.SUPPORTER;
            param.card = userCard.masterCard;
            param.skillLevels = userCard.skillLevels.GetList();
            param.level = userCard.level;
            param.phase = userCard.phase;

            return param;
        }

        public static CardDetailModuleParameter CreateFriendCardParam(UserCardInfo userCard)
        {
            CardDetailModuleParameter param = new CardDetailModuleParameter();

            param.type = CardDetailModuleType.FRIEND;
            param.card = userCard.masterCard;
            param.skillLevels = userCard.skillLevels.GetList();
            param.level = userCard.level;
            param.phase = userCard.phase;

            return param;
        }

        /// <summary>
        /// Cards built from loose values are typed as FRIEND.
        /// </summary>
        public static CardDetailModuleParameter CreateOthersCardParam(CardInfo masterCard, List<int> skills, int level, int phase)
        {
            CardDetailModuleParameter param = new CardDetailModuleParameter();

            param.type = CardDetailModuleType.FRIEND;
            param.card = masterCard;
            param.skillLevels = skills;
            param.level = level;
            param.phase = phase;

            return param;
        }

        /// <summary>
        /// Gacha cards show level 1 and first skill levels. isNew controls the NEW mark in the
        /// image module.
        /// </summary>
        public static CardDetailModuleParameter CreateGachaResultCardParam(CardInfo card, bool isNew)
        {
            CardDetailModuleParameter param = new CardDetailModuleParameter();

            param.type = CardDetailModuleType.GACHA_RESULT;
            param.card = card;
            param.skillLevels = card.skills.GetFirstSkillLevelList();
            param.level = 1;
            param.isNew = isNew;


            return param;
        }

        public static CardDetailModuleParameter CreateCardInfoCardParam(CardInfo card)
        {
            CardDetailModuleParameter param = new CardDetailModuleParameter();

            param.type = CardDetailModuleType.CARD_INFO;
            param.card = card;
            param.skillLevels = card.skills.GetMaxSkillLevelList();
            // Level is read from the table at the card's rarity and column 2, the same index as
            // the phase set below.
            param.level = GameDefine.MAX_CARD_LEVEL[card.rarity][2];
            param.phase = 2;

            return param;
        }

        /// <summary>
        /// Changes only this snapshot. The user card data is left as it was.
        /// </summary>
        public void ChangeLockStatus( bool status )
        {
            locked = status;
        }
    }
}
