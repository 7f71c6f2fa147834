using System;
using System.IO;
using System.Linq;
using UnityEngine;
using KnifeGo.Example;
using Xunit;

// The engine stand-in is one player: tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KnifeGo.Tests
{
    /// <summary>A device with its own save folder, on which the game is launched as the example player does it.</summary>
    sealed class Device : IDisposable
    {
        public readonly string DataDir = Path.Combine(Path.GetTempPath(), "knifego-test-" + Guid.NewGuid().ToString("N"));
        public Player Player;
        public int Seed = 1;

        public Device()
        {
            Directory.CreateDirectory(DataDir);
            Environment.SetEnvironmentVariable("KNIFEGO_DATA_PATH", DataDir);
        }

        public string SaveFile => Path.Combine(DataDir, "save.dat");

        /// <summary>Starts the game and lets it reach the main menu.</summary>
        public Player Launch()
        {
            // the same layouts every run
            UnityEngine.Random.InitState(Seed);
            Player = Player.Launch();
            Player.Wait(2f);
            return Player;
        }

        public string Screen => Player.Screen();

        /// <summary>Lets the game run until the screen shows text (at most 15 s).</summary>
        public void WaitFor(string text)
        {
            for (int i = 0; i < 150 && !Screen.Contains(text); i++)
            {
                Player.Wait(0.1f);
            }
            Assert.Contains(text, Screen);
        }

        public void Click(string name) => Assert.True(Player.Click(name), "no clickable " + name + " on\n" + Screen);

        /// <summary>
        /// Throws the knife in hand as a careful player does: when the knife is ready and no knife
        /// or harmful hinder stands at the bottom of the target; then lets it fly.
        /// </summary>
        public void Throw()
        {
            var gm = GameManager.Inst;
            var circle = gm.clsCircleSpin.transform;
            float before = circle.eulerAngles.z;
            for (int i = 0; i < 1800; i++)
            {
                Player.Wait(PlayerLoop.FrameTime);
                float now = circle.eulerAngles.z;
                // how far the target turns in a tenth of a second: the knife arrives within that
                float turn = Mathf.DeltaAngle(before, now) * 0.1f / PlayerLoop.FrameTime;
                before = now;
                if (Ready(gm) && new[] { 0f, 0.5f, 0.8f, 1f }.All(k => BottomClear(circle, turn * k)))
                {
                    break;
                }
            }
            Click("HitArea");
            Player.Wait(0.3f);
        }

        /// <summary>Throws the knife in hand so that it meets what is on the target at t.</summary>
        public void ThrowAt(Transform t)
        {
            var gm = GameManager.Inst;
            var circle = gm.clsCircleSpin.transform;
            float before = circle.eulerAngles.z;
            for (int i = 0; i < 900; i++)
            {
                Player.Wait(PlayerLoop.FrameTime);
                float now = circle.eulerAngles.z;
                float turn = Mathf.DeltaAngle(before, now) * 0.08f / PlayerLoop.FrameTime;
                before = now;
                if (Ready(gm) && Vector3.Dot(Direction(circle, t, turn), Vector3.down) > Mathf.Cos(4f * Mathf.Deg2Rad))
                {
                    break;
                }
            }
            Click("HitArea");
            Player.Wait(0.2f);
        }

        /// <summary>Where t stands seen from the target's centre, once the target has turned on by turn degrees.</summary>
        static Vector3 Direction(Transform circle, Transform t, float turn)
        {
            var d = t.position - circle.position;
            d.z = 0f;
            return Quaternion.AngleAxis(turn, Vector3.forward) * d.normalized;
        }

        static bool Ready(GameManager gm) => gm.transKnifeSpawn.GetComponentInChildren<Knife>() != null;

        /// <summary>Whether the knife passes, once the target has turned by turn: a stuck knife's handle
        /// is met within 15 degrees of the bottom, a hinder within 22.</summary>
        static bool BottomClear(Transform circle, float turn)
        {
            var near = Mathf.Cos(15f * Mathf.Deg2Rad);
            var nearHinder = Mathf.Cos(22f * Mathf.Deg2Rad);
            return circle.Find("Knives").GetComponentsInChildren<Knife>().All(k => Vector3.Dot(Direction(circle, k.transform, turn), Vector3.down) < near)
                && circle.Find("Apples").GetComponentsInChildren<HinderBase>().Where(h => !(h is HinderApple || h is HinderCoin1))
                    .All(h => Vector3.Dot(Direction(circle, h.transform, turn), Vector3.down) < nearHinder);
        }

        /// <summary>Launches the game and plays a classic game's stage 2 to its end, which wins knife 19.</summary>
        public void WinTheSecondStagesKnife()
        {
            Launch();
            GameManager.Inst.clsUIManager.OnShowUIGame(10003, 2);
            Player.Wait(1f);
            ClearStage();
            WaitFor("panels: Game, WeaponUnlock");
        }

        /// <summary>Once the stage can be played, throws until it is cleared.</summary>
        public void ClearStage()
        {
            var gm = GameManager.Inst;
            for (int i = 0; i < 600 && !(gm.clsUIGame.GetHP() > 0 && Ready(gm)); i++)
            {
                Player.Wait(PlayerLoop.FrameTime);
            }
            int stage = gm.clsSaveLoadManager.clsSaveData.nStage;
            for (int i = 0; i < 40 && gm.clsUIGame.GetHP() > 0; i++)
            {
                Throw();
            }
            Assert.Equal(0, gm.clsUIGame.GetHP());
            Assert.Equal(stage, gm.clsSaveLoadManager.clsSaveData.nStage);
        }

        public void Dispose()
        {
            var errors = PlayerLoop.Errors.ToList();
            Environment.SetEnvironmentVariable("KNIFEGO_DATA_PATH", null);
            Directory.Delete(DataDir, true);
            // a script that threw during the run is a fault, whatever the screen showed
            Assert.Empty(errors);
        }
    }
}
