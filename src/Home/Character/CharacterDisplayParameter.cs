using Dalnomex.Api;

namespace Home.Character
{
    /// <summary>
    /// Parameter passed to the character screen: the character to show and rewards to show on
    /// arrival (after a story).
    /// </summary>
    public class CharacterDisplayParameter : TalsaRa.IDisplayChangeParameter
    {
        public string SelectedCharacterId
        {
            get;set;
        }

        public RewardDto Rewards
        {
            get;set;
        }
    }
}
