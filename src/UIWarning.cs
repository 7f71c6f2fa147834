/*
 * Shows the boss-fight warning, triggers its animation and a sound, and hides itself after 2 s or
 * when clicked.
 */
using UnityEngine;

public class UIWarning : MonoBehaviour
{
    public Animator aniBossFight;

    public void ShowMe()
    {
        gameObject.SetActive(true);

        aniBossFight.SetTrigger("bossfightin");
        GameManager.Inst.PlaySnd(26);
        Invoke("HideMe", 2.0f);
    }

    void HideMe()
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// A click hides the warning at once; the pending 2 s Invoke is not cancelled and will call
    /// HideMe again.
    /// </summary>
    public void OnClick()
    {
        HideMe();
    }
}
