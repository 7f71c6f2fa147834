// Stand-in for the Facebook SDK: initialising works at once, a log-in logs in a local user, and a
// shared link reports success with a post id.
using System;
using System.Collections.Generic;
using Stubs;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }
    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IShareResult : IResult { string PostId { get; } }

    public class AccessToken
    {
        public string UserId { get; }
        internal AccessToken(string userId) { UserId = userId; }
        public static AccessToken CurrentAccessToken { get; internal set; }
    }

    sealed class Result : ILoginResult, IShareResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
        public string PostId { get; set; }
    }

    public static class FB
    {
        static int posts;
        public static bool IsInitialized { get; internal set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            SdkLog.Write("Facebook", "initialized");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => SdkLog.Write("Facebook", "app activated");

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            // Logs in at once, with no dialog and no cancel or error path. In the real SDK the
            // player may refuse.
            AccessToken.CurrentAccessToken = new AccessToken(UnityEngine.SystemInfo.deviceUniqueIdentifier.Substring(0, 16));
            SdkLog.Write("Facebook", "logged in " + AccessToken.CurrentAccessToken.UserId);
            callback?.Invoke(new Result { AccessToken = AccessToken.CurrentAccessToken });
        }

        public static void ShareLink(Uri contentURL, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            SdkLog.Write("Facebook", "shared " + contentURL);
            // Always succeeds without showing a share dialog; the real one can be cancelled or
            // fail.
            callback?.Invoke(new Result { PostId = "post_" + (++posts) });
        }
    }
}
