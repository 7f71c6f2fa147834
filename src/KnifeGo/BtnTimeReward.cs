/*
 * Cooldown button: once nTime seconds have passed since lasttime it shows objExclam, and otherwise
 * it counts down in txtTime once a second. Clicking while ready grants nTomato through clsUIReward
 * and restarts the cooldown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace KnifeGo {
	public class BtnTimeReward:MonoBehaviour {
		public GameObject objExclam;
		public Text txtTime;
		public int nTime = 10;
		public int nTomato = 10;
		public UIReward clsUIReward;

		int nSec;

		public void InitMe(System.DateTime lasttime) {
			System.DateTime now = System.DateTime.Now;
			this.CancelInvoke();
			if (now.AddSeconds(-nTime) >= lasttime) {
				objExclam.SetActive(true);
				txtTime.gameObject.SetActive(false);
			}else {
				objExclam.SetActive(false);
				txtTime.gameObject.SetActive(true);
				// Remaining seconds: with nTime 10 and a claim 4 seconds ago, nSec starts at 6.
				nSec = nTime - (int)now.Subtract(lasttime).TotalSeconds;
				this.InvokeRepeating("UpdateTime", 0.0f, 1.0f);
			}
		}

		public void OnClick(int i) {
			if (objExclam.activeSelf) {
				objExclam.SetActive(false);
				txtTime.gameObject.SetActive(true);
				nSec = nTime;
				this.CancelInvoke();
				DoReward(i);
				this.InvokeRepeating("UpdateTime", 0.0f, 1.0f);
			}
		}

		void UpdateTime() {
			if (nSec <= 0) {
				nSec = 0;
				this.CancelInvoke();
				objExclam.SetActive(true);
				txtTime.gameObject.SetActive(false);
			} else {
				// Formats as hours:minutes:seconds; 3725 seconds shows 01:02:05.
				txtTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", nSec / 3600, (nSec % 3600) / 60, nSec % 60);
			}
			nSec--;
		}

		void DoReward(int i) {
			clsUIReward.InitMe(i, nTomato);
		}

		public void ClearCD() {
			// The running countdown sees zero on its next tick and switches to the ready state.
			nSec = 0;
		}

	}
}
