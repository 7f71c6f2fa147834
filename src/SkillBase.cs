/*
 * Base skill with virtual hooks: ShowMe and HideMe switch the GameObject on and off, while InitMe
 * and RunSkill do nothing until a subclass overrides them.
 */
using UnityEngine;

public class SkillBase : MonoBehaviour
{
    public int nID;

    public virtual void InitMe()
    {

    }

    public virtual void ShowMe()
    {
        this.gameObject.SetActive(true);
    }

    public virtual void HideMe()
    {
        this.gameObject.SetActive(false);
    }

    public virtual void RunSkill()
    {

    }
}
