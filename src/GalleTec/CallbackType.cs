/*
 * Numbered callback kinds. Each value is set explicitly, so reordering the members keeps their
 * numbers, and the final member stands apart at 99.
 */
namespace GalleTec
{
    public enum CallbackType
    {
        Auth = 0,
        Purchase = 1,
        AccountSwitch = 2,
        FBLogin = 3,
        FBFeedShare = 4,
        AppRequest = 5,
        AppInvite = 6,
        QueryAppRequests = 7,
        Friends = 8,
        FBLogout = 9,
        FBToken = 10,
        Transfer = 11,
        IAPInitialization = 12,
        WebLogin = 13,
        StarRating = 14,
        RegisterCallback = 15,
        MycardPurchase = 99
    }
}
