/*
 * Loads the scene whose name a UI button passes in, replacing the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EnhancedScrollerDemos.MainMenu
{
    public class MainMenu : MonoBehaviour
    {

        public void SceneButton_OnClick(string sceneName)
        {
            SceneManager.LoadScene(sceneName);
        }
        
    }
}
