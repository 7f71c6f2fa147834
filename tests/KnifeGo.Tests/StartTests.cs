/*
 * Checks start-up and saving through a Device harness. A fresh launch shows the logo and then the
 * main menu with knife 0, and it writes a save file. Progress made in play survives a quit and a
 * relaunch. A save that cannot be read is replaced by a new-game save, and a save holding only
 * base data keeps its apples and gains knife 0. Each test disposes its Device at the end through a
 * using declaration.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

namespace KnifeGo.Tests
{
    public class StartTests
    {
        [Fact]
        public void ANewPlayerSeesTheLogoThenTheMainMenuWithTheFirstKnife()
        {
            using var device = new Device();
            // This test sets Player from KnifeGo.Example.Player.Launch directly, while the other
            // tests call device.Launch.
            device.Player = KnifeGo.Example.Player.Launch();
            Assert.Contains("panels: Logo", device.Screen);

            // The test allows two seconds of simulated time for the logo to give way to the main
            // menu.
            device.Player.Wait(2f);
            string screen = device.Screen;
            Assert.Contains("panels: Main", screen);
            Assert.Contains("StageNScore: STAGE 0 - SCORE 0", screen);
            Assert.Contains("[Knife/CurKnife] knife_0", screen);
            Assert.Contains("buttons: Challenges | Play | VIP | Shop | Settings | Leaderboard | AdsForApples", screen);
            Assert.True(File.Exists(device.SaveFile));
            Assert.Equal(0, GameManager.Inst.clsSaveLoadManager.clsSaveData.nCurKnifeID);
            // These counts pin the loaded tables at five knives and nine dialog text rows, so any
            // change to the data tables must update them.
            Assert.Equal(5, GameManager.Inst.clsDBTabs.dicKnivesData.Count);
            Assert.Equal(9, GameManager.Inst.clsDBTabs.lstDlgTxtData.Count);
            // An error recorded during the launch fails the test here.
            Assert.Empty(PlayerLoop.Errors);
        }

        [Fact]
        public void QuittingSavesAndTheNextStartShowsTheSameProgress()
        {
            using var device = new Device();
            device.Launch();
            device.Click("Play");
            device.Player.Wait(2f);
            device.Throw();
            device.Player.Wait(1.5f);
            // Going home from a game opens a confirmation dialog, so Yes must be clicked before
            // the menu returns.
            device.Click("Game/Home");
            device.Click("Dialog/Buttons/Yes");
            // Apples and the knife are changed through GameManager after returning home, so the
            // quit must also save changes made outside a game.
            GameManager.Inst.AddApple(150);
            GameManager.Inst.ChgKnifeFromWeaponUnlock(3);
            int score = GameManager.Inst.clsSaveLoadManager.clsSaveData.nScore;
            int apples = GameManager.Inst.clsSaveLoadManager.clsSaveData.nApple;
            // A score above zero shows that the thrown knife counted. Apples are checked as at
            // least 150 because earlier rewards may add to the 150 given.
            Assert.True(score > 0 && apples >= 150);
            device.Player.Run("quit");

            // Launching again on the same Device reads the save file that the quit wrote.
            device.Launch();
            string screen = device.Screen;
            // The values read before quitting are the expected ones, so no exact score is
            // hard-coded. One played stage shows as STAGE 1.
            Assert.Contains("StageNScore: STAGE 1 - SCORE " + score, screen);
            Assert.Contains("TopBar/Apples: " + apples, screen);
            Assert.Contains("[Knife/CurKnife] knife_3", screen);
        }

        [Fact]
        public void ASaveThatCannotBeReadStartsTheGameAsNewAndIsWrittenAfresh()
        {
            using var device = new Device();
            // These arbitrary bytes are not a valid serialized save, so the load path must fail.
            File.WriteAllBytes(device.SaveFile, new byte[] { 7, 1, 250, 33, 0, 19, 64 });
            device.Launch();

            Assert.Contains("StageNScore: STAGE 0 - SCORE 0", device.Screen);
            using var file = File.OpenRead(device.SaveFile);
#pragma warning disable SYSLIB0011
            // Reading the file back shows that it was rewritten as a SaveData and is no longer the
            // bad bytes.
            var saved = (SaveData)new BinaryFormatter().Deserialize(file);
#pragma warning restore SYSLIB0011
            Assert.Equal(0, saved.nCurKnifeID);
            Assert.True(saved.dicPlayerKnives.ContainsKey(0));
        }

        [Fact]
        public void AnOlderSaveIsCarriedOverEvenWithoutItsKnives()
        {
            using var device = new Device();
            using (var file = File.Create(device.SaveFile))
            {
#pragma warning disable SYSLIB0011
                // Only a SaveDataBase is written, so the file holds no knife ownership. The
                // asserts expect the apples to be kept and knife 0 to be owned with a value of 1.
                new BinaryFormatter().Serialize(file, new SaveDataBase { nApple = 77, nMaxHeart = 4, bRightHandOn = true });
#pragma warning restore SYSLIB0011
            }
            device.Launch();

            Assert.Contains("TopBar/Apples: 77", device.Screen);
            Assert.Contains("[Knife/CurKnife] knife_0", device.Screen);
            Assert.Equal(1, GameManager.Inst.clsSaveLoadManager.clsSaveData.dicPlayerKnives[0]);
        }
    }
}
