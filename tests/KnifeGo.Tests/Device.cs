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

        public Device()
        {
            Directory.CreateDirectory(DataDir);
            Environment.SetEnvironmentVariable("KNIFEGO_DATA_PATH", DataDir);
        }

        public string SaveFile => Path.Combine(DataDir, "save.dat");

        /// <summary>Starts the game and lets it reach the main menu.</summary>
        public Player Launch()
        {
            Player = Player.Launch();
            Player.Wait(2f);
            return Player;
        }

        public string Screen => Player.Screen();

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
            for (int i = 0; i < 900; i++)
            {
                Player.Wait(PlayerLoop.FrameTime);
                float now = circle.eulerAngles.z;
                // how far the target turns in a tenth of a second: the knife arrives within that
                float turn = Mathf.DeltaAngle(before, now) * 0.1f / PlayerLoop.FrameTime;
                before = now;
                if (Ready(gm) && BottomClear(circle, turn * 0.3f) && BottomClear(circle, turn * 0.6f) && BottomClear(circle, turn * 0.9f))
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

        static bool BottomClear(Transform circle, float turn)
        {
            foreach (var t in circle.Find("Knives").GetComponentsInChildren<Knife>().Select(k => k.transform)
                .Concat(circle.Find("Apples").GetComponentsInChildren<HinderBase>().Where(h => !(h is HinderApple || h is HinderCoin1)).Select(h => h.transform)))
            {
                if (Vector3.Dot(Direction(circle, t, turn), Vector3.down) > Mathf.Cos(20f * Mathf.Deg2Rad))
                {
                    return false;
                }
            }
            return true;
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
            Environment.SetEnvironmentVariable("KNIFEGO_DATA_PATH", null);
            Directory.Delete(DataDir, true);
        }
    }
}
