/*
 * One heart icon drawn in one of four states: 0 empty, 1 half, 2 full, and any other value hides
 * it. Colors come from colorActive and colorUnactive. Optionally it fires the animator's OnTouch
 * trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconHeart : MonoBehaviour {

    public Image imgHeart;
    public Image imgHeartHalf;
    public Color colorActive;
    public Color colorUnactive;

    private Animator aniScale;

    private void Awake() {
        // The Animator must be on the same object, or SetTrigger in SetVal fails when playani is
        // true.
        aniScale = GetComponent<Animator>();
    }

    public void SetVal(int n,bool playani=true) {
        imgHeart.gameObject.SetActive(true);
        switch (n) {
            case 0:// empty
                imgHeart.color = colorUnactive;
                imgHeartHalf.gameObject.SetActive(false);
                break;
            case 1: // half
                // Half shows the whole heart in the inactive color, with the half image in the
                // active color.
                imgHeart.color = colorUnactive;
                imgHeartHalf.color = colorActive;
                imgHeartHalf.gameObject.SetActive(true);
                break;
            case 2:// full
                imgHeart.color = colorActive;
                imgHeartHalf.gameObject.SetActive(false);
                break;
            default: // off
                imgHeart.gameObject.SetActive(false);
                break;
        }

        if(playani) {
            aniScale.SetTrigger("OnTouch");
        }
    }

}
