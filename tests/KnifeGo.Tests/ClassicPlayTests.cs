/*
 * Plays the classic mode through a Device and checks the screen text, the saved data and the scene
 * objects: knives sticking in the turning target, stage clears with knife unlocks and the rating
 * popup, the fifth-stage boss and its offers, running out of hearts, the continue and lost
 * screens, the skip point, interstitial spacing and the in-game dialogs. Some tests jump straight
 * to a stage with OnShowUIGame, given a boss id and a stage number, rather than clearing the
 * stages before it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace KnifeGo.Tests
{
    public class ClassicPlayTests
    {
        static GameManager Gm => GameManager.Inst;

        /// <summary>
        /// Returns a launched device in a classic game after Play and a 1.5 s wait; the caller
        /// disposes it.
        /// </summary>
        static Device Playing()
        {
            var device = new Device();
            device.Launch();
            device.Click("Play");
            device.Player.Wait(1.5f);
            return device;
        }

        [Fact]
        public void PlayStartsStageOneAndEachThrownKnifeSticksInTheTurningTarget()
        {
            using var device = Playing();
            string screen = device.Screen;
            Assert.Contains("panels: Game", screen);
            Assert.Contains("Game/Stage: STAGE 1", screen);
            Assert.Contains("Game/Score: 0", screen);
            Assert.Contains("[Hearts/heart(Clone)] heart (show x3)", screen);
            // Classic bosses are asserted to have ids of 10000 or more.
            Assert.True(Gm.nBossID >= 10000);
            // The knife count reads left/total, starts with both equal to GetHP() and drops by one
            // per throw: with 7 knives, one throw shows 6/7.
            int knives = Gm.clsUIGame.GetHP();
            Assert.Contains("KnivesLeft_L/Count: " + knives + "/" + knives, screen);

            device.Throw();
            device.Player.Wait(1f);
            screen = device.Screen;
            Assert.Contains("KnivesLeft_L/Count: " + (knives - 1) + "/" + knives, screen);
            Assert.Contains("Game/Score: 1", screen);
            Assert.Contains("1 knives stuck", screen);
            var stuck = Gm.transKnivesOnTarget.GetComponentInChildren<Knife>();
            // The stuck knife's world position must change over half a second, showing that it
            // turns with the target.
            var before = stuck.transform.position;
            device.Player.Wait(0.5f);
            Assert.NotEqual(before, stuck.transform.position);
        }

        [Fact]
        public void ClearingAStageSavesTheBestAndStartsTheNextAfterTheUnlockedKnifesPopup()
        {
            using var device = Playing();
            device.ClearStage();
            // Read at once after ClearStage, before any wait, the current knife's last-knife
            // effect is active.
            Assert.True(Gm.clsCurKnife.GetKnifeFX().objLast.activeSelf);
            device.Player.Wait(0.2f);
            // 0.2 s later the best stage and score are saved and the target holds no knives.
            Assert.Equal(1, Gm.clsSaveLoadManager.clsSaveData.nMaxStage);
            Assert.True(Gm.clsSaveLoadManager.clsSaveData.nMaxScore > 0);
            Assert.Empty(Gm.transKnivesOnTarget.GetComponentsInChildren<Knife>());
            device.Player.Wait(Gm.gameOverUIDelay);
            Assert.Contains("Game/Stage: STAGE 2", device.Screen);

            device.ClearStage();
            // Clearing stage 2 brings the unlock popup over the game while the stage still reads
            // 2; Use makes knife 19 current and opens the rating popup, and only after NoThanks
            // does stage 3 start with knife 19 ready to throw.
            device.Player.Wait(Gm.gameOverUIDelay + 0.2f);
            string screen = device.Screen;
            Assert.Contains("panels: Game, WeaponUnlock", screen);
            Assert.Contains("Info: Hunter Knife", screen);
            Assert.Contains("Game/Stage: STAGE 2", screen);
            device.Click("WeaponUnlock/Use");
            Assert.Equal(19, Gm.clsSaveLoadManager.clsSaveData.nCurKnifeID);
            Assert.Contains("panels: Game, Rating", device.Screen);
            device.Click("Rating/NoThanks");
            device.Player.Wait(0.5f);
            Assert.Contains("Game/Stage: STAGE 3", device.Screen);
            Assert.Equal(19, Gm.transKnifeSpawn.GetComponentInChildren<Knife>().nID);
        }

        [Fact]
        public void TheFifthStageBringsTheBossWhoseDefeatOffersHeartsForTheNextStage()
        {
            using var device = new Device();
            device.Launch();
            // Starts at stage 4 against a random classic boss, so one clear leads to the boss
            // stage 5.
            Gm.clsUIManager.OnShowUIGame(Gm.clsDBTabs.GetClassicBossRandomID(), 4);
            device.Player.Wait(1.5f);
            device.ClearStage();
            // WaitFor waits until this text is on screen instead of a fixed time.
            device.WaitFor("panels: Game, WeaponUnlock");
            device.Click("WeaponUnlock/Use");
            device.Click("Rating/NoThanks");
            device.Player.Wait(0.3f);
            Assert.Contains("Game/Stage: STAGE 5", device.Screen);
            // Right after the popups the knife emitter's animator is in its In state; two seconds
            // later the target's sprite is named boss_ plus the boss id.
            Assert.Equal("In", Gm.clsEmitKnives.GetComponent<Animator>().CurrentState);
            device.Player.Wait(2f);
            var boss = Gm.clsCircleSpin.GetComponent<SpriteRenderer>().sprite;
            Assert.Equal("boss_" + Gm.nBossID, boss.name);
            // the first boss's time, written under another region's date format
            Gm.clsSaveLoadManager.clsSaveData.dicMisc["BossKilledIn2Days"] = "17.12.2026 08:30:00,3,0";

            // Though its date is written in that other format, the entry must still be read and
            // updated: its last two fields go from 3,0 to 4,1.
            device.ClearStage();
            device.Player.Wait(Gm.gameOverUIDelay + 1f);
            string screen = device.Screen;
            Assert.Contains("BossDefeated", screen);
            Assert.EndsWith(",4,1", Gm.clsSaveLoadManager.clsSaveData.dicMisc["BossKilledIn2Days"]);
            Assert.True(screen.Contains("buttons: AdHeart | Next"), screen);
            // The BossDefeated count is saved as 1 after this first boss.
            Assert.Equal("1", Gm.clsSaveLoadManager.clsSaveData.dicMisc["BossDefeated"]);

            // AdHeart raises the hearts from three to four and leaves only Next; the fourth heart
            // is kept into stage 6, where the offers panel is gone.
            device.Click("AdHeart");
            device.Player.Wait(0.5f);
            Assert.Contains("[Hearts/heart(Clone)] heart (show x4)", device.Screen);
            Assert.Contains("buttons: Next", device.Screen);
            device.Click("Offers/Next");
            device.Player.Wait(1.5f);
            screen = device.Screen;
            Assert.Contains("Game/Stage: STAGE 6", screen);
            Assert.Contains("heart (show x4)", screen);
            Assert.DoesNotContain("BossDefeated", screen);

            // fewer hearts, fewer of them full
            Gm.clsUIGame.SetHeart(2, 3);
            device.Player.Wait(0.1f);
            // SetHeart(2, 3) must show two hearts and hide one.
            Assert.Contains("heart (show x2, hide)", device.Screen);
        }

        [Fact]
        public void BossDefeatedOffersAreGreyedByApplesAndFullHeartsAndTheTreasurePaysEveryTwentiethBoss()
        {
            using var device = Playing();
            var offers = Gm.clsUIBossDefeated;
            // With 120 apples and a count of 19, this showing is the twentieth: the treasure pays
            // between nMinReward and nMaxReward apples, the count goes back to 0 and the screen
            // shows the gain, so 135 apples reads +15.
            Gm.AddApple(120);
            Gm.clsSaveLoadManager.clsSaveData.dicMisc["BossDefeated"] = "19";
            offers.ShowMe();
            device.Player.Wait(1f);
            // At first only the second and fourth offer buttons are clickable.
            Assert.Equal(new[] { false, true, false, true }, offers.lstBtns.Select(b => b.interactable));
            device.Player.Wait(3f);
            int apples = Gm.clsSaveLoadManager.clsSaveData.nApple;
            Assert.InRange(apples, 120 + offers.nMinReward, 120 + offers.nMaxReward);
            Assert.Equal("0", Gm.clsSaveLoadManager.clsSaveData.dicMisc["BossDefeated"]);
            Assert.Contains("Treasure/Reward: +" + (apples - 120), device.Screen);

            // Buying OneHeart takes lstFee[1] apples and then greys every offer.
            device.Click("OneHeart");
            Assert.Equal(apples - offers.lstFee[1], Gm.clsSaveLoadManager.clsSaveData.nApple);
            Assert.All(offers.lstBtns, b => Assert.False(b.interactable));
        }

        static int Hearts => Gm.clsSaveLoadManager.clsSaveData.nHeart;

        /// <summary>Sticks one knife, then throws at it until the last heart is gone.</summary>
        static void LoseAllHearts(Device device)
        {
            device.Throw();
            var stuck = Gm.transKnivesOnTarget.GetComponentsInChildren<Knife>().Last();
            // At most ten throws, so the loop ends even if a throw costs no heart; callers then
            // check the screen.
            for (int i = 0; i < 10 && Hearts > 0; i++)
            {
                device.ThrowAt(stuck.transform);
            }
        }

        [Fact]
        public void LosingTheLastHeartOffersToContinueForAnAdWhichGivesTheHeartsBack()
        {
            using var device = Playing();
            LoseAllHearts(device);
            string screen = device.Screen;
            Assert.Contains("panels: Game, Continue", screen);
            Assert.Contains("buttons: WatchAd | NoThanks", screen);

            // WatchAd closes the continue panel, refills hearts to nMaxHeart, shown as three, and
            // puts a new knife at the spawn.
            device.Click("WatchAd");
            device.Player.Wait(0.5f);
            screen = device.Screen;
            Assert.DoesNotContain("Continue", screen);
            Assert.Equal(Gm.clsSaveLoadManager.clsSaveData.nMaxHeart, Hearts);
            Assert.Contains("heart (show x3)", screen);
            Assert.NotNull(Gm.transKnifeSpawn.GetComponentInChildren<Knife>());
        }

        [Fact]
        public void WithoutTheAdTheLostScreenShowsTheRunAndItsButtonsLeadOn()
        {
            using var device = new Device();
            device.Launch();
            Gm.clsUIManager.OnShowUIGame(10003, 7);
            device.Player.Wait(1f);
            LoseAllHearts(device);
            // The score is read right after the last heart goes; without clicking NoThanks, 9.5 s
            // later the PlayLost panel shows it with stage 7 and a 6% beat.
            int score = Gm.clsSaveLoadManager.clsSaveData.nScore;
            device.Player.Wait(9.5f);
            string screen = device.Screen;
            Assert.Contains("panels: PlayLost", screen);
            Assert.Contains("TopBar/Score: SCORE " + score, screen);
            Assert.Contains("TopBar/Stage: STAGE 7", screen);
            Assert.Contains("TopBar/Beat: BEAT 6% PLAYER", screen);
            // At stage 7 the skip entry holds DateTime.MinValue, 10000 and zeros, built here with
            // the same culture-dependent DateTime text; losing at stage 22 in the next test stores
            // 10003 and 21 instead.
            Assert.Equal("0," + System.DateTime.MinValue + ",10000,0", Gm.clsSaveLoadManager.clsSaveData.dicMisc["ClassicSkipData"]);

            // Retry restarts the run at stage 1 with score 0.
            device.Click("Retry");
            device.Player.Wait(1f);
            Assert.Contains("Game/Stage: STAGE 1", device.Screen);
            Assert.Contains("Game/Score: 0", device.Screen);
        }

        [Fact]
        public void LosingPastTheSkipStageSavesTheSkipPointAndLeavingTheLostScreenShowsInterstitials30SecondsApart()
        {
            using var device = new Device();
            device.Launch();
            Gm.clsUIManager.OnShowUIGame(10003, 22);
            device.Player.Wait(1f);
            LoseAllHearts(device);
            device.Click("NoThanks");
            string[] skip = Gm.clsSaveLoadManager.clsSaveData.dicMisc["ClassicSkipData"].Split(',');
            // The second field of the skip entry is not compared; the others must be 0, the boss
            // id 10003 and 21.
            Assert.Equal(new[] { "0", "10003", "21" }, new[] { skip[0], skip[2], skip[3] });

            // interstitials come at least 30 s after the last, and the game has just started
            System.Threading.Thread.Sleep(31000);
            // Thread.Sleep passes real time, not the player's time, so the test blocks for 31 s
            // before Retry, after which exactly one interstitial must be logged.
            device.Click("Retry");
            device.Player.Wait(1f);
            Assert.Single(Stubs.SdkLog.Lines, l => l.Contains("interstitial"));

            // and the next comes no sooner than 30 s after it
            LoseAllHearts(device);
            device.Click("NoThanks");
            device.Click("Home");
            device.Player.Wait(0.5f);
            Assert.Contains("panels: Main", device.Screen);
            // Leaving the lost screen again within seconds of that interstitial must add none, so
            // the log still holds one.
            Assert.Single(Stubs.SdkLog.Lines, l => l.Contains("interstitial"));
        }

        [Fact]
        public void HomeAndShopInAGameAskFirst()
        {
            using var device = Playing();
            // Home asks first; No closes the dialog and play goes on, so a throw still sticks one
            // knife.
            device.Click("Game/Home");
            Assert.Contains("Dialog/Comment: Leave this game and go home?", device.Screen);
            device.Click("No");
            Assert.DoesNotContain("Dialog", device.Screen);
            device.Throw();
            Assert.Single(Gm.transKnivesOnTarget.GetComponentsInChildren<Knife>());

            device.Click("Game/Shop");
            Assert.Contains("Dialog/Comment: Leave this game and open the shop?", device.Screen);
            // Yes on the shop dialog leaves the game for the Shop panel.
            device.Click("Yes");
            device.Player.Wait(1f);
            Assert.Contains("panels: Shop", device.Screen);
        }

        [Fact]
        public void AnAdFillsTheHeartsDuringPlayWhenTheyAreNotFull()
        {
            using var device = Playing();
            // The ad button is hidden while hearts are full; one throw at a stuck knife costs a
            // heart, leaving 2, and the ad brings them back to 3 and hides the button again.
            Assert.DoesNotContain("AdsHearts", device.Screen);
            device.Throw();
            device.ThrowAt(Gm.transKnivesOnTarget.GetComponentInChildren<Knife>().transform);
            Assert.Equal(2, Hearts);
            device.Click("AdsHearts");
            device.Player.Wait(0.5f);
            Assert.Equal(3, Hearts);
            Assert.DoesNotContain("AdsHearts", device.Screen);
        }
    }
}
