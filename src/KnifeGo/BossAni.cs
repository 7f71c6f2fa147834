/*
 * Starts a boss entrance animation and runs a one-time callback fCBTime seconds later.
 */
using UnityEngine;

namespace KnifeGo
{
    public class BossAni : MonoBehaviour
    {
        public string sAniIn = "OnAniIn";
        public float fCBTime = 2f;
        public int nPlaySndID = 26;
        System.Action actCB = null;
        Animator aniBossFight = null;
        public void AniBegin(System.Action cb)
        {
            actCB = cb;
            if (aniBossFight == null)
            {
                aniBossFight = GetComponent<Animator>();
            }

            aniBossFight.SetTrigger(sAniIn);
            GameManager.Inst.PlaySnd(nPlaySndID);

            // Canceling first means repeated calls schedule only one callback, timed from the
            // latest call.
            CancelInvoke("OnBossInFromAniClip");
            Invoke("OnBossInFromAniClip", fCBTime);
        }

        public void OnBossInFromAniClip()
        {
            if (actCB != null)
            {
                actCB.Invoke();
                // Clearing it makes any later call here do nothing until AniBegin sets a new
                // callback.
                actCB = null;
            }
        }
    }
}
