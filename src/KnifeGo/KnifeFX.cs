/*
 * Effect that rides on a knife. InitMe parents it at the origin of the given transform and hides
 * the ring, last and tail objects. ShowRing fires the animator's TimeScale trigger, ShowLast shows
 * the last object, and HideFX hides all three.
 */
using UnityEngine;

namespace KnifeGo
{

    public class KnifeFX : MonoBehaviour
    {
        private Animator ani;
        public GameObject objRing;
        public GameObject objLast;
        public GameObject objTail;

        public void InitMe(Transform pid)
        {
            // The Animator is cached here, so ShowRing needs InitMe to have run first.
            if (ani == null)
            {
                ani = GetComponent<Animator>();
            }

            objRing.SetActive(false);
            objLast.SetActive(false);
            objTail.SetActive(false);

            transform.parent = pid;
            transform.localPosition = Vector3.zero;

        }

        public void ShowRing()
        {
            ani.SetTrigger("TimeScale");
        }

        public void ShowLast()
        {
            objLast.SetActive(true);
        }

        public void HideFX()
        {
            objRing.SetActive(false);
            objLast.SetActive(false);
            objTail.SetActive(false);
        }
    }
}
