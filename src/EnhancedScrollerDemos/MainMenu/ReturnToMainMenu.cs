/*
 * Loads the scene named "MainMenu", replacing the current scene, whenever its button handler runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EnhancedScrollerDemos.MainMenu
{
    public class ReturnToMainMenu : MonoBehaviour
    {
	    public void ReturnToMainMenuButton_OnClick()
	    {
		    SceneManager.LoadScene("MainMenu");
	    }
    }
}
