/*
 * Base for skills keyed by nID. A skill counts as shown while its GameObject is active, and InitMe
 * and RunSkill do nothing here.
 */
using UnityEngine;

namespace KnifeGo {
	public class SkillBase : MonoBehaviour {
		public int nID;

		public virtual void InitMe() { }

		public virtual void ShowMe() {
			this.gameObject.SetActive(true); 
		}

		public virtual void HideMe() { 
			this.gameObject.SetActive(false);
		}

		public virtual void RunSkill() { 
		}
	}
}
