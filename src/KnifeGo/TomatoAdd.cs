/*
 * Flies this object from frompos to topos with an iTween cubic ease-in, spins it around z every
 * frame, and destroys it when the move's OnEnd callback fires.
 */
using System.Collections;
using UnityEngine;

namespace KnifeGo {
    public class TomatoAdd : MonoBehaviour {
        float fRotate;

        public void InitMe(Vector3 frompos, Vector3 topos, float time) {
            this.transform.position = frompos;
            // Spins 2 to 8 degrees per frame, negated when Random.Range(0, 2) returns 0, so the
            // direction is random.
            fRotate = Random.Range(2.0f, 8f);
            if (Random.Range(0, 2) == 0) {
                fRotate *= -1;
            }
            Hashtable ha = new Hashtable();
            ha.Add("position", topos);
            ha.Add("time", time);
            ha.Add("easetype", iTween.EaseType.easeInCubic);
            ha.Add("oncomplete", "OnEnd");
            ha.Add("oncompletetarget", this.gameObject);

            iTween.MoveTo(this.gameObject, ha);
        }

        void Update() {
            this.transform.Rotate(0f, 0f, fRotate);
        }

        void OnEnd() {
            // 销毁自己
            Destroy(this.gameObject);
        }
    }
}
