// Part of the stand-ins: a fresh start of the player's process. Every stand-in's state is as at
// launch (the scene empty, no SDK initialised, nothing logged); what is saved on disk stays.
namespace Stubs
{
    public static class StandIns
    {
        public static void NewProcess()
        {
            UnityEngine.PlayerLoop.Reset();
            UnityEngine.Social.active = null;
            GooglePlayGames.PlayGamesPlatform.instance = null;
            GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = false;
            UnityEngine.Advertisements.Advertisement.gameId = null;
            UnityEngine.Purchasing.CodelessIAPStoreListener.instance = null;
            Facebook.Unity.FB.IsInitialized = false;
            Facebook.Unity.AccessToken.CurrentAccessToken = null;
            GoogleMobileAds.Api.RewardBasedVideoAd.instance = null;
            Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.instance = null;
            UnityEngine.SceneManagement.SceneManager.Loaded.Clear();
            UnityEngine.Application.OpenedURLs.Clear();
            UnityEngine.Application.madeDataPath = null;
            UnityEngine.AudioSource.Played.Clear();
            UnityEngine.Handheld.VibrateCount = 0;
            UnityEngine.Input.acceleration = UnityEngine.Vector3.zero;
            global::Vibration.Requested.Clear();
            SdkLog.Clear();
        }
    }
}
