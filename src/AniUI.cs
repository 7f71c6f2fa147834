/*
 * Base for UI panels that show or hide themselves by comparing a requested tag with their own
 * eAniUITag. OnShowMe activates the matching panel and plays its in-animation. Every other panel
 * plays its out-animation and deactivates afterwards. Subclasses override OnAniIn and OnAniOut and
 * must invoke the callback to finish.
 */
using UnityEngine;

public class AniUI : MonoBehaviour {

    public enum AniUITag {
        UNKNOW = -1,
        MAIN = 0,
        GAME,
        PLAYLOST,
        // challenges ui 
        CHALLENGES_SEL = 3,
        CHALLENGES_LOST,
        CHALLENGES_WIN,
        // other ui
        CONFIG,
        SHOP,
        LEADERBOARD,
        // quest ui
        DAILY_REWARD,
        TIME_REWARD,
    }

    public AniUITag eAniUITag;

    virtual protected void OnAniIn(System.Action cb) {

        if (cb != null) {
            cb();
        }
    }

    virtual protected void OnAniOut(System.Action cb) {

        if (cb != null) {
            cb();
        }
    }

    virtual public void OnShowMe(AniUITag uitag, System.Action cb = null) {

        if (eAniUITag == uitag) {

            gameObject.SetActive(true);
            OnAniIn(cb);

        } else {

            // Deactivation waits for the out-animation's callback, so an override that never calls
            // it leaves the panel active.
            OnAniOut(() => {
                gameObject.SetActive(false);
                if (cb != null) {
                    cb();
                }
            });
        }
    }

}
