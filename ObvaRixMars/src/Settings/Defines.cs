/*
 * Holds compile-time constants shared across the game: service keys and ids, store links, a
 * request timeout, polling intervals, ad and chest timing in milliseconds, count caps, honor
 * values and an automatic game search flag. SimpleVersion derives a short version string from a
 * fixed version label.
 */
using UnityEngine;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Settings
{
    public static class Defines
    {
        public const string AmplitudeId = "YOUR_AMPLITUDE_API_KEY";
        public const string AppsFlyerDevKey = "YOUR_APPSFLYER_DEV_KEY";

        public const string AppleAppId = "YOUR_APPLE_APP_ID";
        public const string BundleId = "com.example.game";

        public const string AppleAdsId = "YOUR_APPLE_ADS_GAME_ID";
        public const string GoogleAdsId = "YOUR_GOOGLE_ADS_GAME_ID";

        public const string RealtimeServerVersion = "v1";

        public const int HttpRequestTimeOut = 32;
        public const int CountMaxShowTakeMoreDrawings = 3;
        public const int CountMaxWatchAdOnWheelFortune = 3;

        public const string AndroidAppUrl = "https://play.google.com/store/apps/details?id=com.example.game";
        public const string AppleAppUrl = "https://itunes.apple.com/us/app/the-last-stand-battle-royale/idYOUR_APPLE_APP_ID?l=ru&ls=1&mt=8";

        public const int LoopFriendsRequest = 2000; // ms
        public const int LoopFriendsInvites = 2000;
        public const int LoopPartyInvite = 2000;
        /// <summary>
        /// Both waiting loops poll twice as often as the request and invite loops above, at 1000
        /// against 2000.
        /// </summary>
        public const int LoopWaitingPartyInvite = 1000;
        public const int LoopWaitingParty = 1000;

        /// <summary>
        /// Milliseconds, so 5 * 60 * 1000 = 300 000, which is five minutes.
        /// </summary>
        public const long PacingAdTime = 5 * 60 * 1000;
        /// <summary>
        /// Milliseconds, so 10 000 is ten seconds.
        /// </summary>
        public const long FreeChestDelay = 10 * 1000;

        public const int GoodGameHonor = 5;
        public const int RareUsAfterCountGoodGame = 2;

        /// <summary>
        /// Авто подбор игры
        /// </summary>
        public const bool IsAutoSearchGame = true;

        public static string SimpleVersion()
        {
            // Only the text before the first space is returned, so "0.11.0-110 (Android)" yields
            // "0.11.0-110" regardless of platform.
            var s = "0.11.0-110 (Android)".Split(' ');
            // Split always returns at least one element, so s[0] exists even when the label has no
            // space, in which case the whole label is returned.
            return s[0];
        }
    }
}
