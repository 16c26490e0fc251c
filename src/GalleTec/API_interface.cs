/*
 * Holds the fixed settings for code inside namespace GalleTec: platform, app and bundle
 * identifiers, ad unit ids, the HTTP endpoints for identity, gifts, billing checks, invites,
 * support, login rewards, notifications, the sign book, recall rewards, advertisement rewards and
 * image generation, and the login permission list with its app id. Everything is a compile-time
 * constant except FB_PERMISSION, which is a static list.
 */
using System;
using System.Collections.Generic;

namespace GalleTec
{   public class CONST
    {
        //全域參數

        //------遊戲不需變更參數------
        /*---Gamecode generated constances---*/
        /*---depends on agsclient gamecode DB Data-----*/

        public const String PLATFORM_ID                 = "1";
        /// <summary>
        /// These short identifiers sit beside PLATFORM_ID and, being const strings, are inlined
        /// wherever they are used.
        /// </summary>
        public const String APP_ID                      = "LT";
        public const String GAME_BID                    = "com.galletec.lt.android";


        /// <summary>
        /// There are four ad unit ids, one for each place an ad may appear: shop, stamina, gift and
        /// item.
        /// </summary>
        public const String ADSHOP_ID = "YOUR_AD_UNIT_ID_SHOP";
        public const String ADSTAMINA_ID = "YOUR_AD_UNIT_ID_STAMINA";
        public const String ADGIFT_ID = "YOUR_AD_UNIT_ID_GIFT";
        public const String ADITEM_ID = "YOUR_AD_UNIT_ID_ITEM";

        /// <summary>
        /// ↓↓↓ This part is used by developer ↓↓↓
        /// </summary>

        /*  URL 類型參數   */

        /*新API對應*/
        public const String API_OPENID_SAVE                 = "http://api.example/Facebook/Identity/Maker";
        /// <summary>
        /// This pairs with API_OPENID_SAVE and sits on the same Identity path, with a query
        /// endpoint beside the save endpoint.
        /// </summary>
        public const String API_QUERY_9SUID_VIA_OPENID      = "http://api.example/Facebook/Identity/Converter";
        public const String API_GIFT                        = "http://api.example/Lengtoo/Gift";
        public const String API_BILLING_CHECK               = "http://api.example/LTBilling/BillingChk";
        public const String API_INVITE_REWARD               = "http://api.example/Lengtoo/FriendRequest";
        /// <summary>
        /// The string ends in an empty query parameter, so a caller must append the app id before
        /// requesting it.
        /// </summary>
        public const String API_SUPPORT                     = "http://support.example/Contact/Index?Appid=";
        public const String API_LOGIN_REWARD                = "http://api.example/Lengtoo/FlashSignIn";         
        /* Notification */
        public const String API_NOTIFICATION_SEND = "http://api.example/Lengtoo/Notice/Send";
        /// <summary>
        /// Send, retrieve and delete share one base path and differ only in the last segment.
        /// </summary>
        public const String API_NOTIFICATION_RECEIVE = "http://api.example/Lengtoo/Notice/Retrieve";
        public const String API_NOTIFICATION_DELETE = "http://api.example/Lengtoo/Notice/Remove";
        /* SignBook */
        public const String API_SIGNQUERY = "http://api.example/SignBook/GetStatus";
        /// <summary>
        /// The four sign book endpoints share one base path; the list and long list differ only in
        /// name.
        /// </summary>
        public const String API_SIGNIN = "http://api.example/SignBook/Signin";
        public const String API_SIGNLIST                    = "http://api.example/SignBook/SignList";
        public const String API_SIGNLONGLIST                = "http://api.example/SignBook/SignLongList";
        /* Recall */
        public const String API_RECALL_REWARD               = "http://api.example/Lengtoo/FriendRecall/Reward";
        /* CPM */
        public const String API_CPM_QUERY                   = "http://api.example/Lengtoo/Advertisement/Inquire";
        /// <summary>
        /// This sits on the same Advertisement path as API_CPM_QUERY, with a query endpoint and a
        /// reward endpoint.
        /// </summary>
        public const String API_CPM_REWARD                  = "http://api.example/Lengtoo/Advertisement/Reward";
        /* ImgGenerator */
        public const String API_IMG                         = "http://api.example/Image/Lengtoo/Generator";
        //-------------------------------------------------------



        // APP 密鑰 (Facebook)
        public static List<String> FB_PERMISSION            = new List<String>()
	    {
		    "public_profile",
		    "user_friends"
	    };
        /// <summary>
        /// The app id goes with FB_PERMISSION, which requests only the profile and friends scopes.
        /// </summary>
        public const String FB_APPID                        = "YOUR_FACEBOOK_APP_ID";

        public const String FB_ACCESSTOKEN_SAVE = "FB_AccessToken";
    }
}
