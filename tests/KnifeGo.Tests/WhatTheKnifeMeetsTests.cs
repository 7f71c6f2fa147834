/*
 * Tests what happens when a thrown knife hits things placed around the target. Apples and coins
 * pay out once their coin reaches the counter, and a stuck knife bounces the throw off at the cost
 * of a heart. Poison, timers, snow and grenades change hearts, time, spin or the stuck knives, and
 * knife skills and level scripts act during play. Facing launches the game, opens a challenge boss
 * whose level script places the item under test, and waits one second. The tests read state
 * straight from the GameManager singleton.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace KnifeGo.Tests
{
    public class WhatTheKnifeMeetsTests
    {
        /// <summary>
        /// This is an expression-bodied property, so it is read anew on each access and follows
        /// whatever GameManager the current launch created.
        /// </summary>
        static GameManager Gm => GameManager.Inst;

        /// <summary>Plays the challenge boss whose level script holds the things under test.</summary>
        static Device Facing(int bossId)
        {
            // The caller owns the returned Device and must dispose it, and every test here does so
            // with using.
            var device = new Device();
            device.Launch();
            // This opens the game screen for the given boss directly and skips the menu. Every
            // call here passes 1 as the second argument.
            Gm.clsUIManager.OnShowUIGame(bossId, 1);
            // The one-second wait lets the level place its knives and items before any throw.
            device.Player.Wait(1f);
            return device;
        }

        static int Hearts => Gm.clsSaveLoadManager.clsSaveData.nHeart;

        [Fact]
        public void AnAppleOrCoinIsKnockedOffAndPaysWhenItsCoinReachesTheCounter()
        {
            using var device = Facing(0);
            device.ThrowAt(Gm.clsCircleSpin.transApples.GetComponentInChildren<HinderApple>().transform);
            // The hit removes the apple at once, but the counter still shows 0 while the saved
            // count is already 1. The display updates only after the coin's flight, hence the
            // two-second wait.
            Assert.Null(Gm.clsCircleSpin.transApples.GetComponentInChildren<HinderApple>());
            Assert.Contains("TopBar/Apples: 0", device.Screen);
            Assert.Equal(1, Gm.clsSaveLoadManager.clsSaveData.nApple);
            device.Player.Wait(2f);
            Assert.Contains("TopBar/Apples: 1", device.Screen);
            // One is subtracted for the knife the level had already stuck, which leaves exactly
            // the thrown knife.
            Assert.Equal(1, Gm.transKnivesOnTarget.GetComponentsInChildren<Knife>().Length - 1);

            device.ThrowAt(Gm.clsCircleSpin.transApples.GetComponentInChildren<HinderCoin1>().transform);
            device.Player.Wait(2f);
            // The coin raises the counter from 1 to 6, so it pays 5, and hearts stay at 3.
            Assert.Contains("TopBar/Apples: 6", device.Screen);
            Assert.Equal(3, Hearts);
        }

        [Fact]
        public void AStuckKnifeBouncesTheThrownOneOffForAHeartAndANewKnifeComes()
        {
            using var device = Facing(0);
            var stuck = Gm.transKnivesOnTarget.GetComponentInChildren<Knife>();
            int knives = Gm.clsUIGame.GetHP();
            device.ThrowAt(stuck.transform);
            // Hearts drop from 3 to 2, and the screen records the heart icon showing twice and
            // then hiding.
            Assert.Equal(2, Hearts);
            Assert.Contains("heart (show x2, hide)", device.Screen);
            // The thrown knife does not stay, so only the knife that was already stuck remains.
            Assert.Single(Gm.transKnivesOnTarget.GetComponentsInChildren<Knife>());
            device.Player.Wait(0.3f);
            Assert.NotNull(Gm.transKnifeSpawn.GetComponentInChildren<Knife>());
            // After 0.3 seconds a new knife waits at the spawn point, and GetHP is unchanged, so
            // the bounced throw is not charged.
            Assert.Equal(knives, Gm.clsUIGame.GetHP());
        }

        [Fact]
        public void PoisonCostsTwoHeartsTheTimerSlowsTimeAndSnowSlowsTheTarget()
        {
            // Each case gets its own Device, so one boss level is disposed before the next is
            // launched.
            using (var device = Facing(1))
            {
                device.ThrowAt(Gm.clsCircleSpin.transApples.GetComponentInChildren<HinderPoison>().transform);
                // Hearts go from 3 to 1, so poison costs two.
                Assert.Equal(1, Hearts);
            }
            using (var device = Facing(2))
            {
                device.ThrowAt(Gm.clsCircleSpin.transApples.GetComponentInChildren<HinderTimerScale>().transform);
                device.Player.Wait(1f);
                // The timer sets timeScale to the second entry of lstTimeScales, and timeScale is
                // back at 1 a second after fTimeScaleFxTime.
                Assert.Equal(Gm.clsFXManager.lstTimeScales[1], Time.timeScale);
                device.Player.Wait(Gm.clsFXManager.fTimeScaleFxTime + 1f);
                Assert.Equal(1f, Time.timeScale);
            }
            using (var device = Facing(3))
            {
                device.ThrowAt(Gm.clsCircleSpin.transApples.GetComponentInChildren<HinderSnow>().transform);
                // Snow sets the CircleRun speed rate to 3, and the rate returns to 1 once
                // fSnowFxTime plus a second has passed.
                Assert.Equal(3f, Gm.clsCircleSpin.GetComponent<CircleRun>().fSpeedRate);
                device.Player.Wait(Gm.clsFXManager.fSnowFxTime + 1f);
                Assert.Equal(1f, Gm.clsCircleSpin.GetComponent<CircleRun>().fSpeedRate);
            }
        }

        [Fact]
        public void AGrenadeBlowsTheStuckKnivesOff()
        {
            using var device = Facing(4);
            // Boss 4 starts with three stuck knives. After the grenade and a 0.3-second wait only
            // one remains, and hearts stay at 3.
            Assert.Equal(3, Gm.transKnivesOnTarget.GetComponentsInChildren<Knife>().Length);
            device.ThrowAt(Gm.clsCircleSpin.transApples.GetComponentInChildren<HinderGrenade>().transform);
            device.Player.Wait(0.3f);
            Assert.Single(Gm.transKnivesOnTarget.GetComponentsInChildren<Knife>());
            Assert.Equal(3, Hearts);
        }

        [Fact]
        public void AKnifeWithASkillRunsItOnEachHit()
        {
            using var device = new Device();
            device.Launch();
            // Knife 21 is marked as owned in the save before it is equipped.
            Gm.clsSaveLoadManager.clsSaveData.dicPlayerKnives[21] = 1;
            Gm.ChgKnifeFromWeaponUnlock(21);
            // a still target with one knife at the top
            Gm.clsDBTabs.GetBossDatas().Find(b => b.id == 5).lv_script = "*c,100;r,0;Kc,0;cc,5";
            // The boss data was edited in place before the game opens, so this level uses the
            // edited script.
            Gm.clsUIManager.OnShowUIGame(5, 1);
            device.Player.Wait(1f);
            // The first entry of lstSkills is expected to be active once the level starts with
            // knife 21.
            var bump = Gm.clsSkillManager.lstSkills[0];
            Assert.True(bump.gameObject.activeSelf);
            var atTop = Gm.transKnivesOnTarget.GetComponentInChildren<Knife>();
            device.Throw();
            // The hit knocks the top knife loose so it has no parent, and only the thrown knife
            // stays on the target.
            Assert.Null(atTop.transform.parent);
            Assert.Single(Gm.transKnivesOnTarget.GetComponentsInChildren<Knife>());
        }

        [Fact]
        public void AScriptThatPlacesAKnifeBeforeItsTurnsStillRunsEachTurnInOrder()
        {
            using var device = new Device();
            device.Launch();
            // The knife entry comes first in this script, ahead of the turn entries, and the loop
            // below checks that the turns still run.
            Gm.clsDBTabs.GetBossDatas().Find(b => b.id == 5).lv_script = "Kc,0;+c,1,90;-c,1,90;r,0;cc,5";
            Gm.clsUIManager.OnShowUIGame(5, 1);
            var circle = Gm.clsCircleSpin.transform;
            float before = circle.eulerAngles.z, least = 0f, most = 0f;
            // The loop samples the rotation over 240 frames of PlayerLoop.FrameTime. DeltaAngle
            // gives the signed change and wraps at 360, so a move from 359 to 1 counts as +2.
            for (int i = 0; i < 240; i++)
            {
                device.Player.Wait(PlayerLoop.FrameTime);
                float turn = Mathf.DeltaAngle(before, circle.eulerAngles.z);
                before = circle.eulerAngles.z;
                least = System.Math.Min(least, turn);
                most = System.Math.Max(most, turn);
            }
            // Nothing was thrown, so only the scripted knife is on the target.
            Assert.Single(Gm.transKnivesOnTarget.GetComponentsInChildren<Knife>());
            // clockwise, then back the other way
            Assert.True(least < -1f && most > 1f, least + " " + most);
        }
    }
}
