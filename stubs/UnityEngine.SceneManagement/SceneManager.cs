// Stand-in for UnityEngine.SceneManagement: the player has one scene, built by the example
// player; LoadScene records the scene asked for.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>The scenes the game asked to load, in order.</summary>
        public static readonly List<string> Loaded = new List<string>();
        internal static Scene active = new Scene { name = "Main", buildIndex = 0 };

        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName)
        {
            Loaded.Add(sceneName);
            active = new Scene { name = sceneName, buildIndex = active.buildIndex };
            System.Console.WriteLine("[load scene] " + sceneName);
        }
        public static void LoadScene(int buildIndex)
        {
            Loaded.Add(buildIndex.ToString());
            active = new Scene { name = active.name, buildIndex = buildIndex };
            System.Console.WriteLine("[load scene] " + buildIndex);
        }
    }
}
