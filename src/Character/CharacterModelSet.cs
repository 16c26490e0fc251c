using System.Collections.Generic;
using GameEnum;
using Network;

namespace Character
{
    /// <summary>
    /// The resource ids that make up one character's model: body, face, hair and accessories.
    /// CreateModelSetBase starts from the character's defaults (the character define, then the
    /// character's own dresses); the Attach methods put a set of dresses on top. Accessories are
    /// kept in face, head, hand order.
    /// </summary>
    public class CharacterModelSet
    {
        private static readonly DressType[] AccessaryTypes = { DressType.ACCE_FACE, DressType.ACCE_HEAD, DressType.ACCE_HAND };

        private Dictionary<DressType, string> _accessaries = new Dictionary<DressType, string>();

        public string CharacterId { get; private set; }
        public string Body { get; private set; }
        public string Face { get; private set; }
        public string Hair { get; private set; }

        public string[] Accessaries
        {
            get
            {
                var list = new List<string>();
                foreach (var type in AccessaryTypes)
                {
                    string resourceId;
                    if (_accessaries.TryGetValue(type, out resourceId))
                    {
                        list.Add(resourceId);
                    }
                }
                return list.ToArray();
            }
        }

        public CharacterModelSet CreateModelSetBase(string characterId)
        {
            CharacterId = characterId;
            Body = null;
            Face = null;
            Hair = null;
            _accessaries.Clear();

            var characterDefine = CharacterManager.Instance.GetCharacterDefine();
            if (characterDefine != null)
            {
                var data = characterDefine.GetCharacterDataByID(characterId);
                if (data != null)
                {
                    Body = data.body;
                    Face = data.face;
                    Hair = data.hair;
                }
            }

            var characterInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(characterId);
            if (characterInfo != null && characterInfo.dresses != null)
            {
                Attach(type => characterInfo.dresses.GetDressId(type), true);
            }
            return this;
        }

        /// <summary>
        /// Puts on the dresses the user has set for the character; accessories only when asked.
        /// </summary>
        public CharacterModelSet AttachUserDresses(bool withAccessaries = false)
        {
            var userCharacter = DalnomexDataManager.GetUser().GetUserCharacter(CharacterId);
            if (userCharacter != null && userCharacter.dresses != null)
            {
                Attach(type =>
                {
                    string dressId;
                    return userCharacter.dresses.TryGetValue(type, out dressId) ? dressId : null;
                }, withAccessaries);
            }
            return this;
        }

        /// <summary>
        /// Puts on the dresses of the card.
        /// </summary>
        public CharacterModelSet AttachCardDresses(string cardId)
        {
            var cardInfo = DalnomexDataManager.GetMaster().GetCardInfo(cardId);
            if (cardInfo != null && cardInfo.dresses != null)
            {
                Attach(type => cardInfo.dresses.GetDressId(type), true);
            }
            return this;
        }

        /// <summary>
        /// Each dress found replaces the part of its type; a missing one leaves the part as it is.
        /// </summary>
        private void Attach(System.Func<DressType, string> getDressId, bool withAccessaries)
        {
            Body = GetResourceId(getDressId(DressType.BODY)) ?? Body;
            Face = GetResourceId(getDressId(DressType.FACE)) ?? Face;
            Hair = GetResourceId(getDressId(DressType.HAIR)) ?? Hair;
            if (!withAccessaries)
            {
                return;
            }
            foreach (var type in AccessaryTypes)
            {
                var resourceId = GetResourceId(getDressId(type));
                if (resourceId != null)
                {
                    _accessaries[type] = resourceId;
                }
            }
        }

        private static string GetResourceId(string dressId)
        {
            if (string.IsNullOrEmpty(dressId))
            {
                return null;
            }
            var dressInfo = DalnomexDataManager.GetMaster().GetDressInfo(dressId);
            return dressInfo == null || string.IsNullOrEmpty(dressInfo.resourceId) ? null : dressInfo.resourceId;
        }
    }
}
