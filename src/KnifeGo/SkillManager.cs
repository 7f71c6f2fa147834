/*
 * Holds the skill list. ShowSkill shows the first skill whose nID matches any of three ids, and
 * RunSkill runs the first skill whose object is active.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace KnifeGo {
	public class SkillManager : MonoBehaviour {
		public List<SkillBase> lstSkills;

		public void InitMe() {
			lstSkills.ForEach((item) => {
				item.InitMe();
			});
		}

		public void HideSkill() {
			lstSkills.ForEach((item) => {
				item.HideMe();
			});
		}

		public void ShowSkill(int skillid_0, int skillid_1, int skillid_2) {
			// Find returns only the first match in list order, so at most one skill is shown per
			// call even if several ids match.
			SkillBase skill = lstSkills.Find(item => item.nID.Equals(skillid_0) || item.nID.Equals(skillid_1) || item.nID.Equals(skillid_2));
			if (skill != null) {
				skill.ShowMe();
			}
		}

		public void RunSkill() {
			SkillBase skill = lstSkills.Find(item => item.gameObject.activeSelf);
			if (skill != null) {
				skill.RunSkill();
			}
		}

	}
}
