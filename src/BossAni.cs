/*
 * Fires the boss entrance trigger and sound, then calls the given callback once, 2 s later; a new
 * AniBegin cancels the pending call and replaces the callback.
 */
using UnityEngine;

public class BossAni : MonoBehaviour
{
    Animator aniBossFight;
    System.Action actCB;

    public void AniBegin(System.Action cb)
    {
        actCB = cb;
        if (aniBossFight == null)
        {
            aniBossFight = GetComponent<Animator>();
        }
        aniBossFight.SetTrigger("bossfightin");
        GameManager.Inst.PlaySnd(26);
        CancelInvoke("OnBossInFromAniClip");
        Invoke("OnBossInFromAniClip", 2f);
    }

    public void OnBossInFromAniClip()
    {
        if (actCB != null)
        {
            actCB();
            actCB = null;
        }
    }
}
