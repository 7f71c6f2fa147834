/*
 * One cell of the daily reward row. State 0 marks today and pulses both background images between
 * cItemColor and cItemLightColor. State 1 shows the tick sprite, and any other state shows the
 * clock. The pulse is a loop: ItemGlow ends by calling GlowCD, which waits 0.5 s in DelayCall and
 * then calls Glow again. It runs until StopAllCoroutines is called, either by another state or by
 * AniStop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace KnifeGo {
	public class DailyReward_Item: MonoBehaviour {
		public int nIdx, nRewardCoins;
		int nState;
		public Image imgState;
		public Color cItemColor, cItemLightColor;
		public Image imgLeftBk, imgRightBk;

		public void SetItemState(int st, Sprite tick, Sprite clock) {
			nState = st;
			switch (nState) { 
				case 0:
					imgState.gameObject.SetActive(false);
					Glow();
					break;
				case 1:
					this.StopAllCoroutines();
					imgLeftBk.color = cItemColor;
					imgRightBk.color = cItemColor;
					imgState.sprite = tick;
					imgState.gameObject.SetActive(true);
					break;
				default:
					this.StopAllCoroutines();
					imgLeftBk.color = cItemColor;
					imgRightBk.color = cItemColor;
					imgState.sprite = clock;
					imgState.gameObject.SetActive(true);
					break;
			}
		}

		void Glow() {
			this.StopAllCoroutines();
			this.StartCoroutine(ItemGlow(0.5f, GlowCD));
		}

		void GlowCD() {
			this.StopAllCoroutines();
			this.StartCoroutine(DelayCall(0.5f, Glow));
		}

		IEnumerator ItemGlow(float t, System.Action cb) {
			float dt = 0.0f;
			Color frml, frmr;
			while (dt < t) {
				frml = imgLeftBk.color;
				frmr = imgRightBk.color;
				// Each frame lerps from the colour set on the frame before rather than from a
				// fixed start, so the brightening eases in non-linearly.
				imgLeftBk.color = Color.Lerp(frml, cItemLightColor, dt / t);
				imgRightBk.color = Color.Lerp(frmr, cItemLightColor, dt / t);
				dt += Time.deltaTime;
				yield return null;
			}

			dt = 0.0f;
			while (dt < t) { 
				imgLeftBk.color = Color.Lerp(cItemLightColor, cItemColor, dt / t);
				imgRightBk.color = Color.Lerp(cItemLightColor, cItemColor, dt / t);
				dt += Time.deltaTime;
				yield return null;
			}

			cb();
		}

		IEnumerator DelayCall(float t, System.Action cb) { 
			float dt = 0.0f;
			while (dt < t) {
				dt += Time.deltaTime;
				yield return null;
			}
			cb();
		}

		public void AniStop() {
			this.StopAllCoroutines();
		}
	}
}
