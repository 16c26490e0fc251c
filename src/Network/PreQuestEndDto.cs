/*
 * Snapshots the current user's luna, maxLifeCount, followLimit, owned dress IDs and owned
 * character IDs when constructed, so values from before a quest-end update stay readable
 * afterwards. QuestEndInfo holds this snapshot as preData. Every value is read from
 * DalnomexDataManager.GetUser() in the constructor and is never refreshed.
 */
namespace Network
{
    /// <summary>
    /// Battleを更新する前に控えておくデータ
    /// </summary>
    public class PreQuestEndDto
    {
        public PreQuestEndDto(string stageId)
        {
            this.stageId = stageId;

            // Both ID lists are created first, so they stay empty rather than null when the user
            // has no dress info or no character list.
            this.dressIds = new System.Collections.Generic.List<string>();
            this.charaIds = new System.Collections.Generic.List<string>();

            this.luna = DalnomexDataManager.GetUser().luna;
            // stamina holds the user's maxLifeCount, not a current value, and follow holds
            // followLimit.
            this.stamina = DalnomexDataManager.GetUser().maxLifeCount;
            this.follow = DalnomexDataManager.GetUser().followLimit;

            IUserInfo user = DalnomexDataManager.GetUser();

            UserDressesInfo userDresses = user.GetUserDressesInfo();
            System.Collections.Generic.List<UserCharacterInfo> userCharacters = user.GetUserCharacters();

            if (userDresses != null)
            {
                System.Collections.Generic.List<DressInfo> dresses = userDresses.GetDressList(null, null);
                for (int i = 0; i < dresses.Count; ++i)
                {
                    this.dressIds.Add(dresses[i].dressId);
                }
            }
            if ((userCharacters) != null)
            {
                userCharacters.ForEach(d =>
                {
                    charaIds.Add(d.characterId);
                });
            }
        }

        public string stageId { get; private set; }
        public int luna { get; private set; }
        public int stamina { get; private set; }
        public int follow { get; private set; }
        public System.Collections.Generic.List<string> dressIds { get; private set; }
        public System.Collections.Generic.List<string> charaIds { get; private set; }
    }
}
