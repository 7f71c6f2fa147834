/*
 * Checks the settings panel and the platform-service layer around the game. The tests cover the
 * switches and their saved state, store purchases that are refused or paid, leaderboard posting,
 * the subscription offer, the SDK wrappers' start order and event log, interstitials under no-ads,
 * the admin panel and the scroller demo buttons. Outcomes are read from the save and the screen
 * text. They are also read from inspectable engine and store objects: Vibration.Requested,
 * AudioSource.Played, Application.OpenedURLs, the store listener's Payment hook, the social
 * platform's Boards, SceneManager.Loaded and the SdkLog lines.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;
using Log = Stubs.SdkLog;

namespace KnifeGo.Tests
{
    public class SettingsAndSdkTests
    {
        static GameManager Gm => GameManager.Inst;
        static SaveData Save => Gm.clsSaveLoadManager.clsSaveData;

        /// <summary>
        /// Launches on a fresh Device and opens settings, waiting a second for the panel. The
        /// caller owns the Device and disposes it.
        /// </summary>
        static Device InSettings()
        {
            var device = new Device();
            device.Launch();
            device.Click("Settings");
            device.Player.Wait(1f);
            return device;
        }

        [Fact]
        public void SettingsShowTheSavedSwitchesAndEachFlipIsSavedAndTakesEffect()
        {
            using var device = InSettings();
            string screen = device.Screen;
            // These are the values of a fresh save: sound and music on, vibration off, right hand,
            // English and background 12.
            foreach (var shown in new[] { "Sound/On: ON", "Music/On: ON", "Vibration/Off: OFF", "Hand/On: RIGHT", "Language/On: ENGLISH", "Background/BgID: BG ID - 12", "Bottom/Version: Ver " + Application.version + "(g)" })
            {
                Assert.Contains(shown, screen);
            }

            // the music plays on background 14 alone
            Assert.False(Gm.clsAudioSource.isPlaying);
            // Turning vibration on is saved and requests a vibration of 75.
            device.Click("Vibration");
            Assert.True(Save.bVibrateOn);
            Assert.Contains(75L, Vibration.Requested);

            // Two clicks step the background from 12 to 14, which starts the music. Switching
            // music off stops it and saves "off", and it stays off after leaving and reopening
            // settings.
            device.Click("Background");
            device.Click("Background");
            Assert.Contains("Background/BgID: BG ID - 14", device.Screen);
            Assert.True(Gm.clsAudioSource.isPlaying);
            device.Click("Music");
            Assert.False(Gm.clsAudioSource.isPlaying);
            Assert.Equal("off", Save.dicMisc["Music"]);
            device.Click("Settings/Back");
            device.Player.Wait(1f);
            Assert.False(Gm.clsAudioSource.isPlaying);
            device.Click("Settings");
            device.Player.Wait(1f);

            // With sound off, a further background click adds nothing to the played sounds. It
            // also moves the background to 15, which the restart below shows.
            device.Click("Sound");
            Assert.False(Save.bSoundOn);
            int sounds = AudioSource.Played.Count;
            device.Click("Background");
            Assert.Equal(sounds, AudioSource.Played.Count);

            // Hand and Language each flip once. After the restart, every changed switch reads back
            // from the save.
            device.Click("Hand");
            device.Click("Language");
            device.Player.Run("quit");
            device.Launch();
            device.Click("Settings");
            device.Player.Wait(1f);
            screen = device.Screen;
            foreach (var shown in new[] { "Sound/Off: OFF", "Music/Off: OFF", "Vibration/On: ON", "Hand/Off: LEFT", "Language/Off: 中文", "BG ID - 15" })
            {
                Assert.Contains(shown, screen);
            }

            // In a game the knife counter shows full, as count/count, under KnivesLeft_R only,
            // with the left hand saved.
            device.Click("Settings/Back");
            device.Player.Wait(1f);
            device.Click("Play");
            device.Player.Wait(1f);
            int knives = Gm.clsUIGame.GetHP();
            Assert.Contains("KnivesLeft_R/Count: " + knives + "/" + knives, device.Screen);
            Assert.DoesNotContain("KnivesLeft_L", device.Screen);
            // Leaving the game asks in the chosen language. The data tables then return boss and
            // knife names in it, the knife's name being the text after the first '>'.
            device.Click("Game/Home");
            Assert.Contains("Dialog/Comment: 离开这局游戏回到主页吗？", device.Screen);
            device.Click("Yes");
            Assert.Equal("熊", Gm.clsDBTabs.GetBossName(6));
            Assert.StartsWith("菜刀", Gm.clsDBTabs.GetKnifeInfo(0, Save.nLanguageSel).Split('>')[1]);
        }

        [Fact]
        public void NoAdsIsRefusedByTheStoreAndHidesOncePaidAndTheTesterSwitchStaysOff()
        {
            using var device = InSettings();
            // The store refuses by default: the SDK message names the product and PaymentDeclined,
            // and no-ads stays off.
            device.Click("NoAds");
            device.Player.Wait(0.1f);
            Assert.Contains("PID=noads; Failed:PaymentDeclined", Gm.clsSDKMgr.MsgOutTxt.text);
            Assert.False(Save.bNoAds);

            // Six taps on Tester change nothing: the save still owns a single knife and the
            // version text stays white.
            for (int i = 0; i < 6; i++)
            {
                device.Click("Tester");
            }
            Assert.Single(Save.dicPlayerKnives);
            Assert.Equal(Color.white, Gm.GetComponent<UIManager>().lstUis.OfType<UIConfig>().Single().txtVersion.color);

            // From here the store's payment hook returns a receipt. The same purchase goes
            // through, is saved and hides the button.
            CodelessIAPStoreListener.Instance.Payment = p => "{\"Store\":\"GooglePlay\",\"Payload\":\"paid in a test\"}";
            device.Click("NoAds");
            device.Player.Wait(0.1f);
            Assert.True(Save.bNoAds);
            Assert.DoesNotContain("NoAds", device.Screen);
        }

        [Fact]
        public void TheLeaderboardSignsInPostsTheThreeScoresAndEachButtonPostsOneBoard()
        {
            using var device = new Device();
            device.Launch();
            // Scores are set before the click so that the sign-in posts them. The three boards get
            // the max score, the max stage and a boss figure drawn from the saved stars.
            Save.nMaxScore = 42;
            Save.nMaxStage = 7;
            Save.lstBossLastKilledStar[6] = 2;
            device.Click("Leaderboard");
            device.Player.Wait(1f);
            Assert.Contains("TopBar/Message: Show leaderboard.", device.Screen);
            Assert.True(Social.localUser.authenticated);
            var boards = ((UnityEngine.SocialPlatforms.LocalSocialPlatform)Social.Active).Boards;
            Assert.Equal(42, boards["LEADERBOARD_USER_SCORE_ID"]);
            Assert.Equal(7, boards["LEADERBOARD_CLEARED_STAGE_ID"]);
            Assert.Equal(22, boards["LEADERBOARD_CLEARED_BOSS_ID"]);

            // A single board button posts to its own board only, which is then the one key outside
            // the LEADERBOARD ones.
            device.Click("MaxStage");
            Assert.Equal(new[] { "MaxStage" }, boards.Keys.Where(k => !k.StartsWith("LEADERBOARD")));
        }

        [Fact]
        public void TheVipOfferIsRefusedByTheStoreUnlessPaidWhichGrantsItsPerks()
        {
            using var device = new Device();
            device.Launch();
            device.Click("VIP");
            // Without a payment hook the subscription is refused. The VIP button stays, no corner
            // badge shows, and no perk is granted.
            Assert.Contains("Subscribe/Offer: 3 DAYS TRIAL THEN $4.99 PER WEEK", device.Screen);
            device.Click("Policy");
            Assert.Equal("http://www.gamestudio.example/privacy/policy", Application.OpenedURLs.Last());
            device.Click("Subscribe");
            device.Player.Wait(1f);
            Assert.False(Gm.bIsVIP1);
            device.Click("Close");
            Assert.Contains("| VIP |", device.Screen);
            Assert.DoesNotContain("VIPCorner", device.Screen);

            // The receipt nests JSON as strings three deep: Payload holds a json field, which
            // holds developerPayload, which marks a free trial.
            string developerPayload = JsonSerializer.Serialize(new Dictionary<string, object> { ["is_free_trial"] = true, ["has_introductory_price_trial"] = false });
            string json = JsonSerializer.Serialize(new Dictionary<string, object> { ["developerPayload"] = developerPayload });
            string payload = JsonSerializer.Serialize(new Dictionary<string, object> { ["json"] = json });
            CodelessIAPStoreListener.Instance.Payment = p => JsonSerializer.Serialize(new Dictionary<string, object> { ["Store"] = "GooglePlay", ["Payload"] = payload });
            device.Player.Wait(2f);
            device.Click("VIP");
            device.Click("Subscribe");
            device.Player.Wait(1f);
            // Once paid, VIP raises the max hearts to 4, turns ads off and shows the corner badge.
            // A game started afterwards shows the hearts at four.
            Assert.True(Gm.bIsVIP1);
            Assert.Equal(4, Gm.nPlayerMaxHeart);
            Assert.True(Gm.clsSDKMgr.IsNoAds());
            Assert.Contains("VIPCorner/VIP: VIP", device.Screen);
            Gm.clsUIManager.OnShowUIGame(10003, 1);
            device.Player.Wait(1f);
            Assert.Contains("heart (show x4)", device.Screen);
        }

        [Fact]
        public void TheSdkLayerStartsEveryWrapperInOrderAndReportsTheGamesEvents()
        {
            using var device = new Device();
            device.Launch();
            // Finds the first log line of each wrapper's start. The fifth entry, index 4, is left
            // out of both checks. Every other one must be present, and their indexes must already
            // be in ascending order, so they started in the listed order.
            var starts = new[] { "[GooglePlayGames] activated", "[Adjust] start", "[Facebook] logged in", "[TalkingData] start", "[AudienceNetwork]", "[AdMob] initialized", "[UnityAds] initialized" }
                .Select(s => Log.Lines.ToList().FindIndex(l => l.StartsWith(s))).ToList();
            Assert.DoesNotContain(-1, starts.Where((s, i) => i != 4));
            Assert.Equal(starts.Where((s, i) => i != 4).OrderBy(s => s), starts.Where((s, i) => i != 4));
            // Polls in real time, up to 100 × 10 ms, without advancing the game, until the
            // collection line is logged. This ensures the line is in before the log is cleared.
            for (int i = 0; i < 100 && !Log.Lines.Contains("[Firebase] collection on"); i++)
            {
                System.Threading.Thread.Sleep(10);
            }

            // Maps an event name to the token the data tables hold for it, which the tracked
            // events carry.
            string Token(string name) => Gm.clsDBTabs.dicAdjustAdsUID[name];
            Log.Clear();
            // Clearing stage 1 and then regaining focus logs the mission start and end, the level
            // events and the sign-in event.
            Gm.clsUIManager.OnShowUIGame(10003, 1);
            device.Player.Wait(1f);
            device.ClearStage();
            Gm.SendMessage("OnApplicationFocus", true);
            var lines = Log.Lines;
            Assert.Contains("[TalkingData] mission begin classic00001", lines);
            Assert.Contains("[TalkingData] mission completed classic00001", lines);
            Assert.Contains("[Adjust] event " + Token("start_level") + " level=classic00001", lines);
            Assert.Contains(lines, l => l.StartsWith("[Firebase] event level_end level_name=classic1"));
            Assert.Contains("[Adjust] event " + Token("sign_in"), lines);

            Log.Clear();
            // Direct calls each log their own event: a knife use with its id, a big win with its
            // count, and a rewarded video's request and completion.
            Gm.ChgKnifeFromWeaponUnlock(3);
            Gm.clsSDKMgr.BigRedAndBlackWin(2);
            Gm.clsSDKMgr.ShowVideoForTomato(5);
            device.Player.Wait(0.2f);
            lines = Log.Lines;
            Assert.Contains("[TalkingData] event use_knife_3", lines);
            Assert.Contains("[Adjust] event " + Token("use_knife") + " knife_id=3", lines);
            Assert.Contains("[Adjust] event " + Token("big_win") + " times=2", lines);
            Assert.Contains("[TalkingData] event req_reward_4_tomato", lines);
            Assert.Contains("[TalkingData] event done_reward_4_tomato", lines);
            // the video came from AdMob, which the overtime mode traces in the SDK's own log only
            Assert.Contains("RV Reward : rw_4_reward", Gm.clsSDKMgr.MsgOutTxt.text);
        }

        [Fact]
        public void WithAdsOffTheInterstitialsAreDroppedAndNotLoadedAgain()
        {
            using var device = new Device();
            device.Launch();
            device.Player.Wait(1f);
            // An interstitial is loaded one second after launch. After DoNoAds it is dropped, and
            // 40 s later none has been loaded again.
            Assert.NotEqual(-1, Gm.clsSDKMgr.GetComponent<MyAdmob>().GetLoadedInterIdx());
            Gm.DoNoAds();
            device.Player.Wait(40f);
            Assert.Equal(-1, Gm.clsSDKMgr.GetComponent<MyAdmob>().GetLoadedInterIdx());
            Assert.True(Gm.clsSDKMgr.IsNoAds());
        }

        [Fact]
        public void TheAdminPanelStaysHiddenOnADeviceOffItsList()
        {
            using var device = new Device();
            device.Launch();
            // On a device not listed, the admin script is marked non-admin and its object stays
            // inactive.
            Assert.False(Gm.objTestLvScript.isAdmin);
            Assert.False(Gm.objTestLvScript.gameObject.activeSelf);
            Assert.DoesNotContain("Admin", device.Screen);
        }

        [Fact]
        public void TheScrollerDemoButtonsLoadTheirScenes()
        {
            // Needs no launched game. Each demo button handler loads its scene, so the last two
            // loads are the chosen scene, then the main menu.
            var go = new GameObject("Demo");
            go.AddComponent<EnhancedScrollerDemos.MainMenu.MainMenu>().SceneButton_OnClick("CellEvents");
            go.AddComponent<EnhancedScrollerDemos.MainMenu.ReturnToMainMenu>().ReturnToMainMenuButton_OnClick();
            Assert.Equal(new[] { "CellEvents", "MainMenu" }, SceneManager.Loaded.TakeLast(2));
        }
    }
}
