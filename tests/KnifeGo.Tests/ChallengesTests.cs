/*
 * Drives the game from launch to the Challenges list through a Device and checks, by the text of
 * its screen and the saved data, how chapters open, how a chapter plays its bosses one a stage,
 * what beating a chapter gives and what a loss shows. Each test builds and disposes its own
 * device, and most clicks are followed by a wait on device.Player before the screen is read.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace KnifeGo.Tests
{
    public class ChallengesTests
    {
        /// <summary>
        /// Both are read through GameManager.Inst on every use; the tests write Save directly to
        /// set up chapters and read it back to check results.
        /// </summary>
        static GameManager Gm => GameManager.Inst;
        static SaveData Save => Gm.clsSaveLoadManager.clsSaveData;

        /// <summary>
        /// Returns a launched device already on the Challenges list after a one-second wait; the
        /// caller owns it and disposes it with using.
        /// </summary>
        static Device AtTheList()
        {
            var device = new Device();
            device.Launch();
            device.Click("Challenges");
            device.Player.Wait(1f);
            return device;
        }

        [Fact]
        public void TheListShowsEachChapterWithItsLastBeatenBossItsStarsAndWhetherItIsOpen()
        {
            using var device = AtTheList();
            string screen = device.Screen;
            Assert.Contains("panels: ChallengesSel", screen);
            Assert.Contains("[ChallengesRowData] Tomato/Name: Tomato", screen);
            Assert.Contains("[[ChallengesRowData] Tomato/Head] xboss_0", screen);
            Assert.Contains("[[ChallengesRowData] Tomato/Star] star_empty (shown x5)", screen);
            Assert.Contains("[[ChallengesRowData] Tomato/PlayIcon] icon_play", screen);
            Assert.Contains("[[ChallengesRowData] Wolf/LockIcon] icon_lock", screen);
            Assert.Contains("[[ChallengesRowData] Golem/LockIcon] icon_lock", screen);

            // a beaten first chapter opens the second; a chapter shows its furthest boss
            for (int boss = 0; boss < 5; boss++)
            {
                // Bosses 0 to 4 get 1 to 5 stars, so boss 4 ends with 5, which the Tomato row then
                // shows as head xboss_4 with full stars.
                Save.lstBossLastKilledStar[boss] = boss + 1;
            }
            // Boss 5 with 2 stars opens the Wolf row and makes xboss_5 its head, while Golem stays
            // locked.
            Save.lstBossLastKilledStar[5] = 2;
            Save.nLanguageSel = 1;
            // The list is left and opened again so it is shown from the edited save; the language
            // change is seen in the Tomato name.
            device.Click("Back");
            device.Player.Wait(1f);
            device.Click("Challenges");
            device.Player.Wait(1f);
            screen = device.Screen;
            Assert.Contains("[ChallengesRowData] Tomato/Name: 番茄", screen);
            Assert.Contains("[[ChallengesRowData] Tomato/Head] xboss_4", screen);
            Assert.Contains("[[ChallengesRowData] Tomato/Star] star_full (shown x5)", screen);
            Assert.Contains("[[ChallengesRowData] Wolf/PlayIcon] icon_play", screen);
            Assert.Contains("[[ChallengesRowData] Wolf/Head] xboss_5", screen);
            Assert.Contains("[[ChallengesRowData] Golem/LockIcon] icon_lock", screen);
        }

        [Fact]
        public void AnOpenChapterPlaysItsBossesOneAStageAndALockedOneDoesNot()
        {
            using var device = AtTheList();
            // Wolf is still locked, so clicking its head must leave the list on screen.
            device.Click("[ChallengesRowData] Wolf/Head");
            Assert.Contains("panels: ChallengesSel", device.Screen);

            device.Click("[ChallengesRowData] Tomato");
            device.Player.Wait(1f);
            Assert.Contains("Game/Stage: STAGE 1", device.Screen);
            Assert.Contains("target: Boss0,", device.Screen);
            // The knives already on the target must match the entries of level script 0 that start
            // with Kc; a script Kc1;X;Kc2 would give two.
            Assert.Equal(Gm.clsDBTabs.GetLvScript(0).Split(';').Count(n => n.StartsWith("Kc")), Gm.transKnivesOnTarget.GetComponentsInChildren<Knife>().Length);

            device.ClearStage();
            // Waiting the game-over UI delay plus half a second lets the next stage start;
            // clearing stage 1 stores one star for boss 0.
            device.Player.Wait(Gm.gameOverUIDelay + 0.5f);
            Assert.Contains("Game/Stage: STAGE 2", device.Screen);
            Assert.Contains("target: Boss1,", device.Screen);
            Assert.Equal(1, Save.lstBossLastKilledStar[0]);
        }

        [Fact]
        public void BeatingAChapterGivesFiveStarsItsKnifeAndTheVictoryScreenWhoseNextStartsTheNextChapter()
        {
            using var device = AtTheList();
            device.Click("[ChallengesRowData] Tomato");
            device.Player.Wait(1f);
            // Five clears beat every stage of the first chapter, bosses 0 to 4.
            for (int stage = 1; stage <= 5; stage++)
            {
                device.ClearStage();
                device.Player.Wait(Gm.gameOverUIDelay + 0.5f);
            }
            Assert.True(device.Screen.Contains("panels: Game, WeaponUnlock"), device.Screen);
            Assert.Contains("WeaponUnlock/Info: Pirate Dagger", device.Screen);
            device.Click("Use");
            device.Player.Wait(4f);
            string screen = device.Screen;
            Assert.Contains("panels: ChallengesVictory", screen);
            Assert.Contains("TopBar/BossName: Boss Coconut", screen);
            Assert.Contains("[TopBar/BossHead] xboss_4", screen);
            Assert.Contains("[TopBar/Star] star (Filled x5)", screen);
            Assert.Contains("buttons: Next | List | Home", screen);
            Assert.Equal(5, Save.lstBossLastKilledStar[4]);
            Assert.Equal(14, Save.nCurKnifeID);

            device.Click("List");
            device.Player.Wait(1f);
            Assert.Contains("[[ChallengesRowData] Wolf/PlayIcon] icon_play", device.Screen);
            // After List, the victory panel is called up again directly so Next can be tried; it
            // starts Boss5, the next chapter's first boss.
            Gm.clsUIManager.OnShowUIChallengesVictory();
            device.Click("Next");
            device.Player.Wait(1f);
            Assert.Contains("target: Boss5,", device.Screen);
        }

        [Fact]
        public void LosingInAChapterShowsTheBossAndTheStarsOfThatTryAndRetryStartsTheChapterAgain()
        {
            using var device = AtTheList();
            device.Click("[ChallengesRowData] Tomato");
            device.Player.Wait(1f);
            device.ClearStage();
            device.Player.Wait(Gm.gameOverUIDelay + 0.5f);
            device.Throw();
            // One stage is cleared first so the loss comes on the second boss; knives are then
            // thrown at the last stuck knife until no heart is left, with no limit on the throws.
            var stuck = Gm.transKnivesOnTarget.GetComponentsInChildren<Knife>().Last();
            while (Save.nHeart > 0)
            {
                device.ThrowAt(stuck.transform);
            }
            device.Click("NoThanks");
            device.Player.Wait(1f);
            string screen = device.Screen;
            Assert.Contains("panels: ChallengesLost", screen);
            Assert.Contains("TopBar/BossName: Boss Pumpkin", screen);
            Assert.Contains("[TopBar/BossHead] xboss_1", screen);
            Assert.Contains("[TopBar/Star] star (Filled, Empty x4)", screen);
            // The percentage is read between BEAT and %, so BEAT 9% PLAYER gives 9.
            int beat = int.Parse(screen.Split("BEAT ")[1].Split('%')[0]);
            Assert.InRange(beat, 7, 12);
            // The loss leaves boss 0's one star unchanged, and Retry goes back to stage 1 and
            // Boss0.
            Assert.Equal(1, Save.lstBossLastKilledStar[0]);

            device.Click("Retry");
            device.Player.Wait(1f);
            Assert.Contains("Game/Stage: STAGE 1", device.Screen);
            Assert.Contains("target: Boss0,", device.Screen);
        }
    }
}
