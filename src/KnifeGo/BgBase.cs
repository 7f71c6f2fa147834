/*
 * Base for scene backgrounds: InitMe activates the object, and the three shake hooks do nothing
 * unless a subclass overrides them.
 */
using UnityEngine;

namespace KnifeGo {
	public class BgBase : MonoBehaviour {

		public virtual void InitMe() {
			gameObject.SetActive(true);
		}

		public virtual void OnShakeSmall() {
		}

		public virtual void OnShakeBig() {
		}

		public virtual void OnShakeStop() {
		}
	}
}
