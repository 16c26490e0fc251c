// Stands in for the Google Play Games plug-in's sign-in: PlayGamesPlatform becomes the engine's social platform
// and signs in a local player (no Google service is reached); the server auth code it hands out is made fresh
// for each signed-in session. The game's own copies of some plug-in files (src/GooglePlayGames/)
// use the types below.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes
    {
        SuccessCached = -1,
        Success = 0,
        ServiceMissing = 1,
        ServiceVersionUpdateRequired = 2,
        ServiceDisabled = 3,
        SignInRequired = 4,
        InvalidAccount = 5,
        ResolutionRequired = 6,
        NetworkError = 7,
        InternalError = 8,
        ServiceInvalid = 9,
        DeveloperError = 10,
        LicenseCheckFailed = 11,
        Error = 13,
        Interrupted = 14,
        Timeout = 15,
        Canceled = 16,
        ApiNotConnected = 17,
        AuthApiInvalidCredentials = 3000,
        AuthApiAccessForbidden = 3001,
        AuthApiClientError = 3002,
        AuthApiServerError = 3003,
        AuthTokenError = 3004,
        AuthUrlResolution = 3005,
    }

    /// <summary>Play statistics of the signed-in player.</summary>
    public class PlayerStats
    {
        public PlayerStats() { Valid = false; }
        public bool Valid { get; set; }
        public int NumberOfPurchases { get; set; }
        public float AvgSessionLength { get; set; }
        public int DaysSinceLastPlayed { get; set; }
        public int NumberOfSessions { get; set; }
        public float SessPercentile { get; set; }
        public float SpendPercentile { get; set; }
    }

    /// <summary>How the platform is set up (built with its Builder).</summary>
    public struct PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

        public bool EnableSavedGames { get; private set; }
        public bool RequireGooglePlus { get; private set; }
        public bool IsRequestingAuthCode { get; private set; }
        public bool IsRequestingEmail { get; private set; }
        public bool IsRequestingIdToken { get; private set; }
        /// <summary>
        /// Always false in this stub, since its Builder has no way to set hidePopups, unlike the
        /// plug-in's Builder, which offers EnableHidePopups.
        /// </summary>
        public bool IsHidingPopups { get; private set; }
        public string AccountName { get; private set; }

        public class Builder
        {
            bool enableSaveGames;
            bool requireGooglePlus;
            bool requestAuthCode;
            bool requestEmail;
            bool requestIdToken;
            bool hidePopups;
            string accountName;

            public Builder EnableSavedGames() { enableSaveGames = true; return this; }
            public Builder RequireGooglePlus() { requireGooglePlus = true; return this; }
            /// <summary>
            /// forceRefresh is ignored in this stub, whereas the plug-in keeps it in the
            /// configuration it builds for the server auth code request.
            /// </summary>
            public Builder RequestServerAuthCode(bool forceRefresh) { requestAuthCode = true; return this; }
            public Builder RequestEmail() { requestEmail = true; return this; }
            public Builder RequestIdToken() { requestIdToken = true; return this; }
            public Builder SetAccountName(string name) { accountName = name; return this; }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration
                {
                    EnableSavedGames = enableSaveGames,
                    RequireGooglePlus = requireGooglePlus,
                    IsRequestingAuthCode = requestAuthCode,
                    IsRequestingEmail = requestEmail,
                    IsRequestingIdToken = requestIdToken,
                    IsHidingPopups = hidePopups,
                    AccountName = accountName,
                };
            }
        }
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>An invitation to a multiplayer match.</summary>
    public class Invitation
    {
        public enum InvType { RealTime, TurnBased, Unknown }

        public Invitation(InvType invType, string invId, string inviter, int variant)
        {
            InvitationType = invType;
            InvitationId = invId;
            InviterName = inviter;
            Variant = variant;
        }

        public InvType InvitationType { get; private set; }
        public string InvitationId { get; private set; }
        public string InviterName { get; private set; }
        public int Variant { get; private set; }
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    /// <summary>The native platform set-up the client would be built with.</summary>
    public class PlatformConfiguration : IDisposable
    {
        public void Dispose() { }
    }
}

namespace GooglePlayGames
{
    /// <summary>The local player of the Play Games platform.</summary>
    public class PlayGamesLocalUser : ILocalUser
    {
        readonly PlayGamesPlatform platform;

        internal PlayGamesLocalUser(PlayGamesPlatform platform) { this.platform = platform; }

        public bool authenticated { get { return platform.IsAuthenticated(); } }
        public bool underage { get { return false; } }
        public string userName { get { return platform.GetUserDisplayName(); } }
        public string id { get { return platform.GetUserId(); } }
        public bool isFriend { get { return false; } }
        public UserState state { get { return authenticated ? UserState.Online : UserState.Offline; } }
        public Texture2D image { get { return null; } }
        public IUserProfile[] friends { get { return new IUserProfile[0]; } }

        public void Authenticate(Action<bool> callback) { platform.Authenticate(callback); }
        public void Authenticate(Action<bool, string> callback) { platform.Authenticate(ok => { if (callback != null) callback(ok, ok ? null : "sign-in failed"); }); }
        /// <summary>
        /// Answers the sign-in state without loading anyone in this stub, unlike the plug-in, which
        /// fetches the player's friends; friends stays empty.
        /// </summary>
        public void LoadFriends(Action<bool> callback) { if (callback != null) callback(authenticated); }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        static volatile PlayGamesPlatform sInstance;
        static PlayGamesClientConfiguration sConfiguration = PlayGamesClientConfiguration.DefaultConfiguration;

        /// <summary>The name the local player signs in as.</summary>
        public static string LocalPlayerName = "Local Player";

        readonly PlayGamesLocalUser localUserObject;
        readonly PlayGamesClientConfiguration configuration;
        bool signedIn;
        string playerId;
        string authCode;

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (sInstance == null) sInstance = new PlayGamesPlatform(sConfiguration);
                return sInstance;
            }
        }

        PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            this.configuration = configuration;
            localUserObject = new PlayGamesLocalUser(this);
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            sConfiguration = configuration;
            if (sInstance == null) sInstance = new PlayGamesPlatform(configuration);
        }

        /// <summary>Makes this the engine's social platform (Social.Active).</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return localUserObject; } }

        public bool IsAuthenticated() { return signedIn; }
        public string GetUserId() { return signedIn ? playerId : "0"; }
        public string GetUserDisplayName() { return signedIn ? LocalPlayerName : string.Empty; }

        /// <summary>Signs the local player in (with a player id kept for the run) and answers success.</summary>
        public void Authenticate(Action<bool> callback)
        {
            // Succeeds at once in this stub whatever the configuration holds, unlike the plug-in,
            // which signs in through Google Play services and can report failure.
            if (!signedIn)
            {
                signedIn = true;
                if (playerId == null) playerId = "g" + Guid.NewGuid().ToString("N").Substring(0, 20);
                authCode = null;
            }
            if (callback != null) callback(true);
        }

        public void Authenticate(ILocalUser user, Action<bool> callback) { Authenticate(callback); }

        public void SignOut()
        {
            signedIn = false;
            authCode = null;
        }

        /// <summary>A one-time code the game's server would trade for the player's identity; none while signed out.</summary>
        public void GetServerAuthCode(Action<CommonStatusCodes, string> callback)
        {
            if (callback == null) return;
            if (!signedIn)
            {
                callback(CommonStatusCodes.SignInRequired, null);
                return;
            }
            if (authCode == null) authCode = "4/" + playerId + "-" + Guid.NewGuid().ToString("N");
            callback(CommonStatusCodes.Success, authCode);
        }

        /// <summary>
        /// Both show nothing in this stub, unlike the plug-in, which opens the Play Games
        /// achievements or leaderboard screen.
        /// </summary>
        public void ShowAchievementsUI() { }
        public void ShowLeaderboardUI() { }
        /// <summary>
        /// Nothing is sent in this stub: the callback only reports whether the player is signed in,
        /// whereas the plug-in submits the progress or score to Google Play Games.
        /// </summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(signedIn); }
        public void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(signedIn); }
    }
}
