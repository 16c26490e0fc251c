/// <summary>
/// This is the global CONST. Code inside namespace GalleTec resolves the bare name CONST to
/// GalleTec.CONST, so it must write global::CONST to reach these values.
/// </summary>
public class CONST
{
    public const string ORIGINAL = "Original";
    public const string COMMON = "Common";
    public const string AGREEMENT = "Agreement";
    public const string INVITE = "Invite";
    // GAME UI
    public const string MENU = "Menu";
    public const string RANK = "Rank";
    public const string SPORTMENU = "SportMenu";
    public const string MESSAGE = "Message";
    public const string SOCIALPETINFO = "SocialPetInfo";
    public const string SHOP = "Shop";
    public const string GIFTFRIEND = "GiftFriend";
    public const string MAIL = "Mail";
    public const string SETTING = "Setting";
    public const string DIFFICULTY = "Difficulty";
    public const string READY = "Ready";
    public const string CONTENTSHOP = "ContentShop";
    public const string ITEM = "Item";
    public const string RESULT = "Result";
    public const string LEVELUP = "LevelUp";
    public const string SHARE = "Share";
    public const string FEVER = "Fever";
    public const string PROFILE = "Profile";
    public const string DAILYREWARD = "DailyReward";
    public const string HOTDEAL = "HotDeal";
    public const string GAMEPLAY = "GamePlay";
	public const string CHARNAME = "CharName";
	public const string EQUIPNAME = "EquipName";
	public const string EQUIPDESC = "EquipDesc";
	public const string COUNTRY = "Country";
}
