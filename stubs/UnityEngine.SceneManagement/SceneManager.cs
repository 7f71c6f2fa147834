// Stand-in for UnityEngine.SceneManagement: the player has one scene, built by the example
// player; LoadScene records the scene asked for.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scenes the game asked to load, in order.</summary>
        public static readonly List<string> Loaded = new List<string>();

        public static void LoadScene(string sceneName)
        {
            Loaded.Add(sceneName);
            System.Console.WriteLine("[load scene] " + sceneName);
        }
    }
}
