/*
 * Heart icon built from a full and a half image: 0 shows it empty, 1 half filled, 2 full, and any
 * other value hides it. It can also play the OnTouch animation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace KnifeGo {
	public class IconHeart : MonoBehaviour {
		public Image imgHeart;
		public Image imgHeartHalf;
		public Color colorActive, colorUnactive;

		Animator aniScale;

		void Awake() {
			// SetVal with playani needs an Animator on this same object.
			aniScale = GetComponent<Animator>();
		}

		public void SetVal(int n, bool playani = true) {
			imgHeart.gameObject.SetActive(true);
			switch (n) {
				case 0:
					imgHeart.color = colorUnactive;
					imgHeartHalf.gameObject.SetActive(false);
					break;
				case 1:
					imgHeart.color = colorUnactive;
					imgHeartHalf.color = colorActive;
					imgHeartHalf.gameObject.SetActive(true);
					break;
				case 2:
					imgHeart.color = colorActive;
					imgHeartHalf.gameObject.SetActive(false);
					break;
				default:
					imgHeart.gameObject.SetActive(false);
					break;
			}
			if (playani) {
				aniScale.SetTrigger("OnTouch");
			}
		}
	}
}
