/*
 * Lets each panel show or hide itself when a tag is broadcast. Subclasses override OnAniIn and
 * OnAniOut to animate, while the base versions here only invoke the callback.
 */
using UnityEngine;

namespace KnifeGo {
	public class AniUI : MonoBehaviour {
		public AniUITag eAniUITag;

		public enum AniUITag {
			UNKNOW = -1,
			MAIN = 0,
			GAME,
			PLAYLOST,
			CHALLENGES_SEL,
			CHALLENGES_LOST,
			CHALLENGES_WIN,
			CONFIG,
			SHOP,
			LEADERBOARD,
			DAILY_REWARD,
			TIME_REWARD
		}

		protected virtual void OnAniIn(System.Action cb) {
			if (cb != null)
				cb();
		}

		protected virtual void OnAniOut(System.Action cb) {
			if (cb != null)
				cb();
		}

		/// <summary>
		/// The callback runs only when the panel changes state; if the panel is already shown for
		/// its own tag, or already hidden for another tag, cb is never called.
		/// </summary>
		public virtual void OnShowMe(AniUITag uitag, System.Action cb = null) {
			if(eAniUITag == uitag) {
				if (!gameObject.activeSelf) {
					gameObject.SetActive(true);
					OnAniIn(cb);
				}
			} else {
				if (gameObject.activeSelf) {
					OnAniOut(() => {
						gameObject.SetActive(false);
						if (cb != null) {
							cb();
						}
					});
				}
			}
		}
	}

}
