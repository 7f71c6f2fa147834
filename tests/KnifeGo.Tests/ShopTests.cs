/*
 * Opens the knife shop on a fresh device and checks each tab's rows and the dialogs for owned,
 * equipped and locked knives. It also covers the ways knives are won: apples, ads, store purchases
 * and classic stages. InTheShop launches and opens the shop, and Tab switches tabs with a short
 * wait. Tests often write Save.dicPlayerKnives before opening a tab, so the rows drawn afterwards
 * show that ownership. Results are read from the save and from the screen's row labels, such as
 * [ShopRow] 2.
 */
using System.Linq;
using UnityEngine.Purchasing;
using Xunit;

namespace KnifeGo.Tests
{
    public class ShopTests
    {
        static GameManager Gm => GameManager.Inst;
        static SaveData Save => Gm.clsSaveLoadManager.clsSaveData;

        /// <summary>
        /// Returns the device undisposed; the caller's using disposes it.
        /// </summary>
        static Device InTheShop()
        {
            var device = new Device();
            device.Launch();
            device.Click("Shop");
            device.Player.Wait(1f);
            return device;
        }

        /// <summary>
        /// Tab buttons are named Tab plus the tab's name, and the short wait comes before the
        /// screen is read.
        /// </summary>
        static void Tab(Device device, string tab)
        {
            device.Click("Tab" + tab);
            device.Player.Wait(0.1f);
        }

        [Fact]
        public void EachTabListsItsKnivesWithWhatTheLockedOnesNeed()
        {
            using var device = InTheShop();
            string screen = device.Screen;
            // A fresh save owns one knife of 54 and has cleared no stage. Knife 19's row says it
            // is won by clearing stage 2.
            Assert.Contains("Shop/ListName: CLASSIC KNIVES", screen);
            Assert.Contains("Progress/PageProgress: 0/8 Stages Cleared", screen);
            Assert.Contains("Shop/Owned: 1/54", screen);
            Assert.Contains("[LevelRow] 19/Need/Stage: Clear Stage 2", screen);

            Tab(device, "Apples");
            screen = device.Screen;
            Assert.Contains("Shop/ListName: APPLE KNIVES", screen);
            // The owned starting knife counts in the apple tab, and row 13 is absent from it.
            Assert.Contains("Progress/PageProgress: 1/13 Knives Unlocked", screen);
            Assert.Contains("[ShopRow] 1/Need/Apples: 100", screen);
            Assert.DoesNotContain("[ShopRow] 13", screen);

            Tab(device, "Challenges");
            screen = device.Screen;
            Assert.Contains("[[ChallengesRow] 14/Boss/BossHead] xboss_4", screen);
            Assert.Contains("[ChallengesRow] 17/InDev: COMING SOON", screen);

            Tab(device, "Ads");
            Assert.Contains("[ADRow] 27/Need/Ads: 1 Left", device.Screen);
            Assert.Contains("[ADRow] 28/Locked: LOCKED", device.Screen);

            Tab(device, "Buy");
            screen = device.Screen;
            Assert.Contains("Progress/PageProgress: 0/6 Knives Acquired", screen);
            Assert.Contains("[BuyRow] 36/Need/Price: $0.99", screen);
            Assert.Contains("[BuyRow] 38/Need/Price: $7.99", screen);

            // Leaving and reopening the shop shows the last tab used, Buy, whose list is named
            // STORE KNIVES.
            device.Click("Shop/Back");
            device.Player.Wait(1f);
            device.Click("Shop");
            device.Player.Wait(1f);
            Assert.Contains("Shop/ListName: STORE KNIVES", device.Screen);
        }

        [Fact]
        public void AnOwnedKnifeIsEquippedAndTheEquippedOneAsksToPlay()
        {
            using var device = InTheShop();
            // Ownership is written before the tab is opened, so the row is drawn as owned. The
            // first click equips the knife; a second click on the equipped knife asks to play. Yes
            // starts classic with knife 2 in the spawn point.
            Save.dicPlayerKnives[2] = 1;
            Tab(device, "Apples");
            device.Click("[ShopRow] 2");
            Assert.Equal(2, Save.nCurKnifeID);
            Assert.Contains("[Shop/CurKnife] knife_2", device.Screen);

            device.Click("[ShopRow] 2");
            Assert.Contains("Dialog/Comment: This knife is already in your hand. Play classic with it?", device.Screen);
            device.Click("Yes");
            device.Player.Wait(1f);
            Assert.Contains("Game/Stage: STAGE 1", device.Screen);
            Assert.Equal(2, Gm.transKnifeSpawn.GetComponentInChildren<Knife>().nID);
        }

        [Fact]
        public void TheEquippedKnifesDialogDependsOnItsTab()
        {
            using var device = InTheShop();
            Save.dicPlayerKnives[14] = 1;
            Save.dicPlayerKnives[19] = 1;
            Save.dicPlayerKnives[36] = 1;
            (string tab, string row, string ask, string next)[] cases =
            {
                ("Challenges", "[ChallengesRow] 14", "Play challenges with it?", "panels: ChallengesSel"),
                ("Classic", "[LevelRow] 19", "Play classic with it?", "Game/Stage: STAGE 1"),
                ("Buy", "[BuyRow] 36", "Yes: challenges, No: classic.", "Game/Stage: STAGE 1"),
            };
            // Each case reopens the shop, since the previous answer left it. Two clicks equip,
            // then ask. On the Buy tab the question offers both modes, and No takes classic.
            foreach (var c in cases)
            {
                Gm.clsUIManager.OnShowUIShop();
                Tab(device, c.tab);
                device.Click(c.row);
                device.Click(c.row);
                Assert.Contains(c.ask, device.Screen);
                device.Click(c.tab == "Buy" ? "No" : "Yes");
                device.Player.Wait(1f);
                Assert.Contains(c.next, device.Screen);
            }
        }

        [Fact]
        public void ApplesBuyAKnifeWhenThereAreEnoughAndOtherwiseSendThePlayerToClassic()
        {
            using var device = InTheShop();
            // 150 apples buy knife 2 and leave 0, while knife 3 shows no GET!. Buying shows the
            // unlock panel, and Use equips the knife and raises the tab's count.
            Gm.AddApple(150);
            Tab(device, "Apples");
            Assert.Contains("[ShopRow] 2/CanGet: GET!", device.Screen);
            Assert.DoesNotContain("[ShopRow] 3/CanGet", device.Screen);
            device.Click("[ShopRow] 2");
            Assert.Equal(0, Save.nApple);
            Assert.Contains("WeaponUnlock/Info: Cleaver", device.Screen);
            device.Click("Use");
            Assert.Equal(2, Save.nCurKnifeID);
            Assert.Contains("Progress/PageProgress: 2/13 Knives Unlocked", device.Screen);

            // Short of apples, Yes on the refusal sends the player to classic stage 1.
            device.Click("[ShopRow] 3");
            Assert.Contains("Dialog/Comment: Not enough apples.", device.Screen);
            device.Click("Yes");
            device.Player.Wait(1f);
            Assert.Contains("Game/Stage: STAGE 1", device.Screen);
        }

        [Fact]
        public void LockedChallengeAndStageKnivesPointToWhereTheyAreWon()
        {
            using var device = InTheShop();
            Tab(device, "Challenges");
            // A locked challenge knife points to Challenges, and Go opens the boss selection. A
            // locked stage knife points to Classic, and Go starts stage 1.
            device.Click("[ChallengesRow] 15");
            Assert.Contains("Dialog/Comment: Beat this boss in Challenges", device.Screen);
            device.Click("Go");
            device.Player.Wait(1f);
            Assert.Contains("panels: ChallengesSel", device.Screen);

            Gm.clsUIManager.OnShowUIShop();
            Tab(device, "Classic");
            device.Click("[LevelRow] 22");
            Assert.Contains("Dialog/Comment: Clear this stage in Classic", device.Screen);
            device.Click("Go");
            device.Player.Wait(1f);
            Assert.Contains("Game/Stage: STAGE 1", device.Screen);
        }

        [Fact]
        public void OnlyTheNextAdKnifeIsOpenAndItsAdsUnlockIt()
        {
            using var device = InTheShop();
            // Owning knife 27 opens 28 and keeps 29 locked. The first ad on 28 stores 1 for it
            // while still showing one ad left. The second ad unlocks it, and using it opens 29.
            Save.dicPlayerKnives[27] = 1;
            Tab(device, "Ads");
            Assert.DoesNotContain("[ADRow] 28/Locked", device.Screen);
            Assert.Contains("[ADRow] 29/Locked: LOCKED", device.Screen);
            device.Click("[ADRow] 28");
            device.Player.Wait(0.2f);
            Assert.Equal(1, Save.dicPlayerKnives[28]);
            Assert.Contains("[ADRow] 28/Need/Ads: 1 Left", device.Screen);
            device.Click("[ADRow] 28");
            device.Player.Wait(0.2f);
            Assert.Contains("WeaponUnlock/Info: Leaf Knife", device.Screen);
            device.Click("Use");
            Assert.DoesNotContain("[ADRow] 29/Locked", device.Screen);
        }

        [Fact]
        public void BoughtKnivesAreRefusedByTheStoreUnlessItIsPaid()
        {
            using var device = InTheShop();
            Tab(device, "Buy");
            device.Click("[BuyRow] 36");
            // Polls up to 10 frames for the store's answer about knife1. It is declined, so knife
            // 36 is not saved as owned and no unlock panel shows.
            for (int i = 0; i < 10 && !Gm.clsSDKMgr.MsgOutTxt.text.Contains("PID=knife1"); i++)
            {
                device.Player.Wait(UnityEngine.PlayerLoop.FrameTime);
            }
            Assert.Contains("PID=knife1; Failed:PaymentDeclined", Gm.clsSDKMgr.MsgOutTxt.text);
            Assert.False(Save.dicPlayerKnives.ContainsKey(36));
            Assert.DoesNotContain("WeaponUnlock", device.Screen);

            // With a receipt returned, buying 38 goes through, and the unlock panel shows its
            // en_name from the knife table.
            CodelessIAPStoreListener.Instance.Payment = p => "{\"Store\":\"GooglePlay\",\"Payload\":\"paid in a test\"}";
            device.Click("[BuyRow] 38");
            device.Player.Wait(0.2f);
            Assert.True(Save.dicPlayerKnives.ContainsKey(38));
            Assert.Contains("WeaponUnlock/Info: " + Gm.clsDBTabs.lstKnivesData.Find(k => k.id == 38).en_name, device.Screen);
        }

        [Fact]
        public void AKnifeWonInClassicMarksItsTabAndTheShopButtonsUntilItsRowIsSeenEvenAfterARestart()
        {
            using var device = new Device();
            // A knife won in classic leaves NEW on the Shop button after going home, and a restart
            // keeps it. In the shop, NEW marks the classic tab and row 19, and clicking that row
            // clears every NEW.
            device.WinTheSecondStagesKnife();
            device.Click("Use");
            device.Click("NoThanks");
            device.Click("Game/Home");
            device.Click("Yes");
            device.Player.Wait(1.5f);
            Assert.Contains("Shop/New: NEW", device.Screen);
            device.Player.Run("quit");

            device.Launch();
            Assert.Contains("Shop/New: NEW", device.Screen);
            device.Click("Shop");
            device.Player.Wait(1f);
            Assert.Contains("TabClassic/New: NEW", device.Screen);
            Assert.Contains("[LevelRow] 19/New: NEW", device.Screen);
            device.Click("[LevelRow] 19");
            Assert.DoesNotContain("NEW", device.Screen);
        }
    }
}
