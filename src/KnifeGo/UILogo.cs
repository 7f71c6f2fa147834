/*
 * Hides the logo 0.3 seconds after HideMe is called, then tells GameManager it was dismissed.
 */
using UnityEngine;

namespace KnifeGo
{
    public class UILogo : MonoBehaviour
    {
        public void HideMe()
        {
            Invoke("DoHideMe", 0.3f);
        }

        private void DoHideMe()
        {
            gameObject.SetActive(false);
            GameManager.Inst.OnLogoUIClick();
        }
    }
}
