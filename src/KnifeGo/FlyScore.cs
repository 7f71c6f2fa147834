/*
 * Score popup: InitMe picks a sprite and sound by count, then iTween chains three steps through
 * named callbacks. It scales from zero to one in 0.3 s, moves to the target in 0.6 s, then fades
 * to HideColor over 0.6 s. When the move ends it adds score and plays the sound, and when the fade
 * ends or the object is disabled it destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace KnifeGo {
	public class FlyScore : MonoBehaviour {
		Image imgAdd;
		public List<Sprite> sptAddScore;
		public Color HideColor = Color.white;
		Vector3 v3Target;

		int nSndIdx;

		public void InitMe(int cnt, Vector3 tpos) {
			v3Target = tpos;
			imgAdd = GetComponent<Image>();
			// Only counts 2 and 5 have their own sprites, at indexes 1 and 2; any other count uses
			// index 0, so sptAddScore needs at least three entries.
			switch (cnt) {
				case 2:
					imgAdd.sprite = sptAddScore[1];
					nSndIdx = 24;
					break;
				case 5:
					imgAdd.sprite = sptAddScore[2];
					nSndIdx = 24;
					break;
				default:
					imgAdd.sprite = sptAddScore[0];
					nSndIdx = 2;
					break;
			}
			ZoomIn();
		}

		void ZoomIn() {
			Hashtable ht = new Hashtable();
			this.transform.localScale = Vector3.zero;
			ht.Add("scale", Vector3.one);
			ht.Add("islocal", true);
			ht.Add("oncomplete", "OnScaleInEnd");
			ht.Add("easetype", iTween.EaseType.easeOutExpo);
			ht.Add("time", 0.3f);
			// oncompletetarget makes iTween send OnScaleInEnd to this object by name, so renaming
			// that method would stop the chain.
			ht.Add("oncompletetarget", this.gameObject);
			iTween.ScaleTo(this.gameObject, ht);
		}

		void OnScaleInEnd() {
			MoveTo(v3Target);
		}

		void MoveTo(Vector3 to) {
			Hashtable ht = new Hashtable();
			ht.Add("position", to);
			ht.Add("oncomplete", "OnMoveInEnd");
			ht.Add("easetype", iTween.EaseType.easeOutExpo);
			ht.Add("time", 0.6f);
			ht.Add("oncompletetarget", this.gameObject);
			iTween.MoveTo(this.gameObject, ht);
		}

		void OnMoveInEnd() {
			GameManager.Inst.AddScoreOneUpdate();
			GameManager.Inst.PlaySndVol(nSndIdx, 0.25f);
			FadeOut();
		}

		void FadeOut() {
			Hashtable ht = new Hashtable();
			ht.Add("from", Color.white);
			ht.Add("to", HideColor);
			ht.Add("time", 0.6f);
			ht.Add("easetype", iTween.EaseType.linear);
			ht.Add("onupdate", "OnFadeUpdate");
			ht.Add("onupdatetarget", this.gameObject);
			ht.Add("oncomplete", "OnFadeOutEnd");
			ht.Add("oncompletetarget", this.gameObject);
			iTween.ValueTo(this.gameObject, ht);
		}

		void OnFadeUpdate(Color c) {
			imgAdd.color = c;
		}

		void OnFadeOutEnd() {
			iTween.Stop(this.gameObject);
			Destroy(this.gameObject);
		}

		void OnDisable() {
			OnFadeOutEnd();
		}
	}
}
