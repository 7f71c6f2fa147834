/*
 * Holds the skill objects and drives them together. InitMe and HideSkill forward to every skill.
 * ShowSkill shows the first skill in the list whose nID matches any of three IDs. RunSkill runs
 * the first one whose object is active.
 */
using System.Collections.Generic;
using UnityEngine;
public class SkillManager : MonoBehaviour {

    public List<SkillBase> lstSkills;


    public void InitMe() {

        lstSkills.ForEach(item => {
            item.InitMe();
        });
    }

    public void HideSkill() {

        lstSkills.ForEach(item => {
            item.HideMe();
        });
    }

    public void ShowSkill(int skillid_0, int skillid_1, int skillid_2) {

        // Find returns only the first match, so at most one skill is shown even when several IDs
        // match.
        SkillBase tmpbase = lstSkills.Find(item => {
            return item.nID.Equals(skillid_0) || item.nID.Equals(skillid_1) || item.nID.Equals(skillid_2);
        });

        if(tmpbase!=null) {
            tmpbase.ShowMe();
        }

    }

    public void RunSkill() {

        SkillBase tmpActive = lstSkills.Find(item => {
            // If no skill object is active, nothing runs.
            return item.gameObject.activeSelf;
        });

        if(tmpActive!=null) {
            tmpActive.RunSkill();
        }
    } 

}
