/*
 * Vertical health bar with a number label. SetVal sizes rectBar and the trailing rectBarDelta to
 * current over total of fBarLen. When smooth, the delta bar takes twice as long as the main bar,
 * so it lags behind. CheckHp then keeps flashing matHp's _HeatValue while health is low, and
 * flashes faster the lower it is.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace KnifeGo {
	public class HPProgress : MonoBehaviour {
		public RectTransform rectBar;
		public RectTransform rectBarDelta;
		public Text txtNum;
		public Material matHp;
		public float fChgTime = 0.3f;

		float fBarLen;
		int nCur, nTotal;

		void Start() {
			// fBarLen is the full bar height, read from its layout size; SetVal reads it too in
			// case it runs before Start.
			if (fBarLen == 0.0f) fBarLen = rectBar.sizeDelta.y;
		}

		// Update is called once per frame
		void Update() {

		}

		public void SetVal(int c, int t, bool smooth = false) {
			if (fBarLen == 0.0f) fBarLen = rectBar.sizeDelta.y;
			nCur = c;
			nTotal = t;
			// The label order follows the right-hand setting: current/total when on, total/current
			// when off.
			if (GameManager.Inst.clsSaveLoadManager.clsSaveData.bRightHandOn) {
				txtNum.text = c.ToString() + "/" + t.ToString();
			} else {
				txtNum.text = t.ToString() + "/" + c.ToString();
			}
			// Height scales linearly: with fBarLen 200, 30 of 120 health gives 50.
			float newlen = fBarLen * c / t;

			if (smooth && this.gameObject.activeSelf) {
				if (this.gameObject.activeSelf) {
					StartCoroutine(ChangeForeH(newlen, fChgTime));
					StartCoroutine(ChangeForeDeltaH(newlen, fChgTime * 2.0f));
					DoChgWhite();
				}
			} else {
				rectBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, newlen);
				rectBarDelta.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, newlen);
			}

			CheckHp(newlen);
		}

		public bool SubVal(int n, bool smooth = false) {
			nCur -= n;
			// Health never goes below zero. SubVal returns false once health reaches zero and true
			// while any remains.
			if (nCur <= 0) {
				nCur = 0;
				SetVal(nCur, nTotal, smooth);
				return false;
			} else {
				SetVal(nCur, nTotal, smooth);
				return true;
			}
		}

		public int GetHP() {
			return nCur;
		}

		IEnumerator ChangeForeH(float len, float t) {
			float dt = 0.0f;
			float curlen = rectBar.sizeDelta.y;
			float dy = 0.0f;
			while (dt < t) {
				dy = Mathf.Lerp(curlen, len, dt / t);
				rectBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, dy);
				dt += Time.deltaTime;
				yield return null;
			}
			rectBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, len);
		}

		IEnumerator ChangeForeDeltaH(float len, float t) {
			float dt = 0.0f;
			float curlen = rectBarDelta.sizeDelta.y;
			float dy = 0.0f;
			while (dt < t) {
				dy = Mathf.Lerp(curlen, len, dt / t);
				rectBarDelta.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, dy);
				dt += Time.deltaTime;
				yield return null;
			}
			rectBarDelta.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, len);
		}

		IEnumerator ChgWhite(float t) {
			float dt = 0.0f;
			float w = 0.0f;
			while (dt < t) {
				w = Mathf.Lerp(1.0f, 0.0f, dt / t);
				matHp.SetFloat("_HeatValue", w);
				dt += Time.deltaTime;
				yield return null;
			}
			matHp.SetFloat("_HeatValue", 0.0f);
		}

		void CheckHp(float curlen) {
			float ret = curlen / fBarLen;
			this.CancelInvoke();
			// Replaces any earlier flash loop. Under 10% it flashes every 0.1 s, and under 50%
			// every ret*2 seconds, so 30% flashes every 0.6 s. Otherwise the heat is reset to 0.
			if (ret < 0.1f) {
				this.InvokeRepeating("DoChgWhite", 0.0f, 0.1f);
			} else if (ret < 0.5f) {
				this.InvokeRepeating("DoChgWhite", 0.0f, ret * 2.0f);
			} else {
				matHp.SetFloat("_HeatValue", 0.0f);
			}
		}

		void DoChgWhite() {
			StopCoroutine("ChgWhite");
			if (this.gameObject.activeSelf) { 
				StartCoroutine("ChgWhite", 0.1f);
			}
		}

		void OnDisable() {
			this.StopAllCoroutines();
			this.CancelInvoke();
		}
	}
}
