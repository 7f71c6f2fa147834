using System;
using System.IO;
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

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("KNIFEGO_DATA_PATH", null);
            Directory.Delete(DataDir, true);
        }
    }
}
