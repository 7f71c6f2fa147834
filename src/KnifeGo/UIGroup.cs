/*
 * Activates or deactivates its own GameObject, either now or after a delay. Each call cancels any
 * pending Invoke first, so the latest show or hide wins, and a delay of zero or less acts at once.
 */
using UnityEngine;

namespace KnifeGo
{
    /// <summary>
    /// A group of UI objects shown or hidden together, after a delay.
    /// </summary>
    public class UIGroup : MonoBehaviour
    {
        public void OnGroupShow(float delay = 0f)
        {
            CancelInvoke();
            if (delay > 0f)
            {
                Invoke("DoShow", delay);
            }
            else
            {
                DoShow();
            }
        }

        public void OnGroupHide(float delay = 0f)
        {
            CancelInvoke();
            if (delay > 0f)
            {
                Invoke("DoHide", delay);
            }
            else
            {
                DoHide();
            }
        }

        void DoShow()
        {
            gameObject.SetActive(true);
        }

        void DoHide()
        {
            gameObject.SetActive(false);
        }
    }
}
