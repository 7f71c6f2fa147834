/*
 * Hides the logo 0.3 s after HideMe is called, then tells GameManager that the logo step is done.
 */
using UnityEngine;

public class UILogo : MonoBehaviour
{
    public void HideMe()
    {
        Invoke("DoHideMe", 0.3f);
    }

    void DoHideMe()
    {
        gameObject.SetActive(false);

        GameManager.Inst.OnLogoUIClick();
    }

}
