// Stand-in for Unity Ads (UnityEngine.Advertisements): once initialised, each placement has an ad
// loaded; a shown video plays to its end on the next frame and reports Finished.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        internal static string gameId;
        public static bool isInitialized => gameId != null;

        public static void Initialize(string id)
        {
            gameId = id;
            Stubs.SdkLog.Write("UnityAds", "initialized " + id);
        }

        public static bool IsReady(string placementId) => isInitialized && !string.IsNullOrEmpty(placementId);

        public static void Show(string placementId, ShowOptions options)
        {
            if (!IsReady(placementId)) { options?.resultCallback?.Invoke(ShowResult.Failed); return; }
            Stubs.SdkLog.Write("UnityAds", "video " + placementId + " plays to its end");
            PlayerLoop.RunLater(() => options?.resultCallback?.Invoke(ShowResult.Finished), 0f);
        }
    }
}
