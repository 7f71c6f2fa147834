/*
 * Runs a short bump skill: RunSkill turns on the polygon trigger for 0.03 seconds, and every
 * Knife-layer object with a Knife component that enters it during that time gets KnifeBump. InitMe
 * fetches the collider and hides the object, so it must run before RunSkill.
 */
using UnityEngine;

public class Bump : SkillBase
{
    PolygonCollider2D clsCol;

    public override void InitMe()
    {
        clsCol = this.GetComponent<PolygonCollider2D>();
        this.gameObject.SetActive(false);
        // Cancels a pending DisableSkill from an earlier run.
        CancelInvoke();
        base.InitMe();
    }

    public override void ShowMe()
    {
        base.ShowMe();
    }

    public override void HideMe()
    {
        base.HideMe();
    }

    public override void RunSkill()
    {
        clsCol.enabled = true;
        // DisableSkill turns the trigger off again after this short delay. Only knives that start
        // touching the trigger inside that window are bumped.
        Invoke("DisableSkill", 0.03f);
        base.RunSkill();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Knife"))
        {
            Knife knf = collision.GetComponent<Knife>();
            if (knf != null)
            {
                knf.KnifeBump();
            }
        }
    }

    void DisableSkill()
    {
        clsCol.enabled = false;
    }
}
