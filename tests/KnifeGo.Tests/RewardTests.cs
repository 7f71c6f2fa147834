/*
 * Drives the reward features through a Device: the daily reward, the timed and big timed rewards
 * with their red-or-black gamble, apples for an ad, the stage-skip offer and the rating request.
 * Prepare launches once, edits the live save, writes it and quits, so the next Launch reads that
 * state as if an earlier session had left it. Each test then clicks named buttons and checks both
 * the screen text the Device reports and the save fields behind it. Gm and Save look up
 * GameManager.Inst on every access, so they follow each relaunch.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace KnifeGo.Tests
{
    public class RewardTests
    {
        static GameManager Gm => GameManager.Inst;
        static SaveData Save => Gm.clsSaveLoadManager.clsSaveData;

        /// <summary>Writes into the save what an earlier session left, before the game starts.</summary>
        static void Prepare(Device device, Action<SaveData> change)
        {
            // The save is reached through the running GameManager, so the game is launched first.
            // Save() comes before quit so that the edited state is in the device's folder when the
            // next Launch reads it.
            device.Launch();
            change(Save);
            Gm.clsSaveLoadManager.Save();
            device.Player.Run("quit");
        }

        [Fact]
        public void TheDailyRewardComesOnANewDayAndClaimingPaysTheDaysApplesOnce()
        {
            // Each Device has its own save folder. Disposing it at the end of the using also fails
            // the test if any script threw during the run.
            using var device = new Device();
            device.Launch();
            Assert.DoesNotContain("DailyReward", device.Screen);
            // Nothing shows at launch. After 121 s of play the panel opens with the second day's
            // slot on the clock and the first not yet ticked.
            device.Player.Wait(121f);
            string screen = device.Screen;
            Assert.Contains("panels: Main, DailyReward", screen);
            Assert.Contains("[Day2/State] clock", screen);
            Assert.DoesNotContain("[Day1/State]", screen);
            // Claim pays the first day's 10 apples, and the saved entry (a time, a comma, a count)
            // now ends in 1.
            device.Click("Claim");
            Assert.Equal(10, Save.nApple);
            Assert.EndsWith(",1", Save.dicMisc["DailyReward"]);
            device.Player.Run("quit");

            // After a quit and relaunch, the same wait shows no panel, so the claim is remembered
            // for that day.
            device.Launch();
            device.Player.Wait(121f);
            Assert.DoesNotContain("DailyReward", device.Screen);

            // the next day, the second day's reward is waiting at once; the ad pays three times
            Prepare(device, s => s.dicMisc["DailyReward"] = DateTime.Now.AddDays(-1) + ",1");
            // With the last claim dated a day back and count 1, the panel is open at launch: day 1
            // ticked, day 3 on the clock. Claim3 pays 20 apples three times, 10 + 60 = 70 in all,
            // and closes the panel.
            device.Launch();
            screen = device.Screen;
            Assert.Contains("panels: Main, DailyReward", screen);
            Assert.Contains("[Day1/State] tick", screen);
            Assert.Contains("[Day3/State] clock", screen);
            device.Click("Claim3");
            device.Player.Wait(0.5f);
            Assert.Equal(10 + 3 * 20, Save.nApple);
            Assert.DoesNotContain("DailyReward", device.Screen);
        }

        [Fact]
        public void AfterTheSeventhDayTheRewardStartsAgainAtTheFirst()
        {
            using var device = new Device();
            // A saved count of 6 makes this the seventh claim. It pays 100 apples and the count
            // wraps to 0.
            Prepare(device, s => s.dicMisc["DailyReward"] = DateTime.Now.AddDays(-1) + ",6");
            device.Launch();
            device.Click("Claim");
            Assert.Equal(100, Save.nApple);
            Assert.EndsWith(",0", Save.dicMisc["DailyReward"]);

            // a day written under another region's date format
            Prepare(device, s => s.dicMisc["DailyReward"] = "17.12.2026 08:30:00,2");
            // Even with the time in another format, the panel opens at launch and day 2 shows
            // ticked, so the count after the comma is still read.
            device.Launch();
            Assert.Contains("panels: Main, DailyReward", device.Screen);
            Assert.Contains("[Day2/State] tick", device.Screen);
        }

        /// <summary>
        /// Index of the light painted in lstColor[1], or -1 if none. The gamble tests read it as
        /// where the running lights stopped.
        /// </summary>
        static int LitLight() => Gm.clsUIReward.lstLights.FindIndex(l => l.color == Gm.clsUIReward.lstColor[1]);

        [Fact]
        public void ATimedRewardOpensTheGambleWhoseRedOrBlackDoublesOrLosesTheStake()
        {
            using var device = new Device();
            device.Launch();
            // Opening the timed reward starts the gamble at a stake of 10, and its count-down
            // shows ten minutes.
            device.Click("TimeReward");
            string screen = device.Screen;
            Assert.Contains("Reward/Stake: 10", screen);
            Assert.Contains("TimeReward/CountDown: 00:10:00", screen);
            Assert.Contains("buttons: Take | Take3 | Red | Black", screen);

            // Bets red until a loss removes the Red button or ten rounds pass, waiting 4 s for the
            // lights to settle each time. Red wins when the lit light is in the upper half: with
            // 10 lights, indexes 5 to 9. A win doubles the stake, so it is 10 << 1 = 20 after
            // round 0 and 40 after round 1. A loss sets it to 0 and leaves only Home.
            for (int round = 0; round < 10 && Gm.clsUIReward.objBtnRed.activeSelf; round++)
            {
                device.Click("Red");
                device.Player.Wait(4f);
                bool won = LitLight() >= Gm.clsUIReward.lstLights.Count / 2;
                Assert.Equal(won ? "buttons: Take | Take3 | Red | Black" : "buttons: Home", device.Screen.Split('\n').First(l => l.StartsWith("buttons")));
                Assert.Equal(won ? 10 << (round + 1) : 0, int.Parse(device.Screen.Split("Reward/Stake: ")[1].Split('\n')[0]));
            }
            // The timed reward's time was stamped during this test, within the last minute.
            Assert.True(DateTime.Now - Save.dtTimeReward < TimeSpan.FromMinutes(1));
            device.Click("Reward/Home");
            // After Home, the second line of the screen text no longer holds Reward.
            Assert.DoesNotContain("Reward", device.Screen.Split('\n')[1]);
        }

        [Fact]
        public void ATapWhileTheLightsRunSettlesAtOnceAndTakingPaysTheStakeOrThreeTimesItForAnAd()
        {
            using var device = new Device();
            device.Launch();
            device.Click("TimeReward");
            // The second tap lands while the lights still run and settles the round at once, so
            // the result is read without a wait. Black wins on a light in the lower half, and only
            // a win keeps the Red button.
            device.Click("Black");
            device.Click("Black");
            bool won = LitLight() < Gm.clsUIReward.lstLights.Count / 2;
            Assert.Equal(won, Gm.clsUIReward.objBtnRed.activeSelf);
            device.Player.Wait(4f);
            // Take is there after a win and Home after a loss. The extra Home click closes the
            // panel after a Take and may find nothing.
            Assert.True(device.Player.Click("Take") || device.Player.Click("Reward/Home"));
            device.Player.Click("Reward/Home");

            // Kept to show that taking the big reward leaves the small reward's time untouched.
            var smallTaken = Save.dtTimeReward;
            device.Click("BigTimeReward");
            device.Player.Wait(1f);
            // The big reward's stake starts at 50, and Take3 pays three times it: 150 apples.
            Assert.Contains("Reward/Stake: 50", device.Screen);
            int apples = Save.nApple;
            device.Click("Take3");
            device.Player.Wait(1f);
            Assert.Equal(apples + 150, Save.nApple);
            // the big reward's time is its own: the small one's count-down goes on as it was
            Assert.True(DateTime.Now - Save.dtDailyReward < TimeSpan.FromMinutes(1));
            Assert.Equal(smallTaken, Save.dtTimeReward);
            Assert.Contains("buttons: Home", device.Screen);
            device.Click("Reward/Home");

            // Opened again during its count-down, the small reward shows the time left and no
            // gamble. After nTime seconds it shows as ready.
            device.Click("TimeReward");
            Assert.Contains("TimeReward/CountDown", device.Screen);
            Assert.DoesNotContain("Reward/Stake", device.Screen);
            device.Player.Wait(Gm.clsTimeReward.nTime);
            Assert.Contains("TimeReward/Ready: !", device.Screen);

            device.Player.Run("quit");
            // After a restart the big reward's count-down reads 03:59 and some seconds, not Ready,
            // so its start time was saved.
            device.Launch();
            Assert.Contains("BigTimeReward/CountDown: 03:59:", device.Screen);
            Assert.DoesNotContain("BigTimeReward/Ready", device.Screen);
        }

        [Fact]
        public void AnAdForApplesShowsThemFlyingIntoTheCounterWhichEndsHigherAndIsSaved()
        {
            using var device = new Device();
            device.Launch();
            device.Player.Wait(1f);
            // The ads button is in its enabled state before the offer is clicked.
            Assert.Equal("BtnAds_Enable", Gm.clsUIManager.lstUis[0].GetComponent<UIMain>().aniBtnAds.CurrentState);
            // One ad pays 30 apples, first shown flying. After 7 s the top bar counts them, the
            // flying group is gone, and the count survives a restart.
            device.Click("AdsForApples");
            Assert.Contains("GotApples/Count: 30", device.Screen);
            device.Player.Wait(7f);
            Assert.Contains("TopBar/Apples: 30", device.Screen);
            Assert.DoesNotContain("GotApples", device.Screen);
            device.Player.Run("quit");
            device.Launch();
            Assert.Contains("TopBar/Apples: 30", device.Screen);

            // The shop's apple tab offers the same ad, and a second one brings the save to 60.
            device.Click("Shop");
            device.Player.Wait(1f);
            device.Click("TabApples");
            device.Player.Wait(0.5f);
            device.Click("ApplesForAd/AdsForApples");
            device.Player.Wait(7f);
            Assert.Equal(60, Save.nApple);
        }

        [Fact]
        public void TheSkipOfferIsFreeWithAnAdAtFirstThenCostsRisingApplesAndGoesWhenItsTimeRunsOut()
        {
            using var device = new Device();
            // The skip data holds four comma-separated fields, led by a count and the offer's
            // start time. With count 0 the skip is free with an ad and shows fifteen minutes left.
            // Taking it starts stage 21 and raises the count to 1.
            Prepare(device, s => s.dicMisc["ClassicSkipData"] = "0," + DateTime.Now + ",10003,21");
            device.Launch();
            string screen = device.Screen;
            Assert.Contains("SkipStage/SkipTo: SKIP TO STAGE 21", screen);
            Assert.Contains("SkipStage/Free: FREE WITH AD", screen);
            Assert.Contains("SkipStage/CountDown: 15:00", screen);
            device.Click("SkipStage");
            device.Player.Wait(3f);
            Assert.Contains("Game/Stage: STAGE 21", device.Screen);
            Assert.StartsWith("1,", Save.dicMisc["ClassicSkipData"]);

            // With the count at 2 the skip costs 90 apples. With only 50 apples, the tap plays the
            // coin counter's AddSml animation and keeps the offer. Once 50 more arrive, the skip
            // goes through and leaves 100 - 90 = 10.
            Prepare(device, s => { s.dicMisc["ClassicSkipData"] = "2," + DateTime.Now + ",10003,21"; s.nApple = 50; });
            device.Launch();
            Assert.Contains("SkipStage/Price: 90", device.Screen);
            device.Click("SkipStage");
            Assert.Equal("AddSml", Gm.clsTopConis.aniCoins.CurrentState);
            Assert.Contains("SkipStage", device.Screen);
            Gm.AddApple(50);
            device.Player.Wait(2f);
            device.Click("SkipStage");
            device.Player.Wait(3f);
            Assert.Contains("Game/Stage: STAGE 21", device.Screen);
            Assert.Equal(10, Save.nApple);

            // Started 897 s ago, the 900 s offer has 3 s left. It shows at launch, is gone after
            // the 3 s wait, and its last two fields are saved as 10000,0.
            Prepare(device, s => s.dicMisc["ClassicSkipData"] = "0," + DateTime.Now.AddSeconds(-897) + ",10003,21");
            device.Launch();
            Assert.Contains("SKIP TO STAGE 21", device.Screen);
            device.Player.Wait(3f);
            Assert.DoesNotContain("SKIP TO STAGE", device.Screen);
            Assert.EndsWith(",10000,0", Save.dicMisc["ClassicSkipData"]);

            // a time written under another region's date format
            Prepare(device, s => s.dicMisc["ClassicSkipData"] = "0,17.12.2026 08:30:00,10003,21");
            // A time in another format is not taken as a running offer: no skip shows, and the
            // data ends the same way as after expiry.
            device.Launch();
            Assert.DoesNotContain("SKIP TO STAGE", device.Screen);
            Assert.EndsWith(",10000,0", Save.dicMisc["ClassicSkipData"]);
        }

        [Fact]
        public void UnlockingKnifeNineteenOrTwentyAsksForARatingUntilItIsAnswered()
        {
            using var device = new Device();
            // Winning knife 19 and using it asks for a rating. RemindLater saves "no" and closes
            // the ask.
            device.WinTheSecondStagesKnife();
            device.Click("Use");
            Assert.Contains("panels: Game, Rating", device.Screen);
            device.Click("RemindLater");
            Assert.Equal("no", Save.dicMisc["rating"]);

            // Two more cleared stages, each followed by the game-over delay so its panel is up
            // before the next throws, lead to another unlock whose Use asks again.
            device.ClearStage();
            device.Player.Wait(Gm.gameOverUIDelay + 0.2f);
            device.ClearStage();
            device.Player.Wait(Gm.gameOverUIDelay + 0.2f);
            device.Click("Use");
            // RateNow saves "yes" and opens exactly one link. After that, even a direct
            // ShowRatingUI call shows nothing.
            device.Click("RateNow");
            Assert.Equal("yes", Save.dicMisc["rating"]);
            Assert.Single(Application.OpenedURLs);
            Assert.DoesNotContain("Rating", device.Screen);

            Gm.ShowRatingUI();
            Assert.DoesNotContain("Rating", device.Screen);
        }
    }
}
