// Stand-in for the Google Play Games plug-in: activating it makes it the social platform; its
// local player signs in on this machine, and its boards are kept in memory.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : LocalSocialPlatform
    {
        internal static PlayGamesPlatform instance;
        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            if (DebugLogEnabled) Stubs.SdkLog.Write("GooglePlayGames", "activated");
            return Instance;
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>Whether the local player is signed in to the games service.</summary>
    public enum SignInStatus { Success, NotAuthenticated }
}
