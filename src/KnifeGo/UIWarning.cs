/*
 * Plays the boss warning animation and sound, then hides itself after two seconds or on a tap.
 */
using UnityEngine;

namespace KnifeGo
{
    public class UIWarning : MonoBehaviour
    {
        public  Animator aniBossFight; 

        public void ShowMe()
        {
            gameObject.SetActive(true);
            aniBossFight.SetTrigger("bossfightin");
            GameManager.Inst.PlaySnd(26);
            // HideMe is scheduled by name, so it must keep that name.
            Invoke("HideMe", 2);
        }

        void HideMe()
        {
            gameObject.SetActive(false);
        }

        public void OnClick()
        {
            HideMe();
        }
    }
}
