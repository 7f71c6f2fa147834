/*
 * Seven-day reward panel. "DailyReward" in dicMisc holds the last claim time and the next day
 * index, joined by a comma. The row shows only on a new calendar day, and a new player at day 0 is
 * handed to GameManager instead. Claiming grants that day's nRewardCoins, or triple after a video.
 * It then advances the index from 6 back to 0, stamps the time, saves and hides.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace KnifeGo {
	public class UIDailyReward:MonoBehaviour {
		public List<DailyReward_Item> lstItems;
		public Sprite sptTick, sptClock;
		int nIdx;
		bool bClaimed;
		public Button btnAds;
		public GameObject objAdsWait;

		bool IsNewDay(System.DateTime last) {
			System.DateTime now = System.DateTime.Now;
			// A new day needs the last claim to be in the past and on another date, so a clock set
			// back before the last claim doesn't count.
			if (now > last) {
				if (!last.Date.Equals(System.DateTime.Now.Date)) {
					return true;
				}
			}
			return false;
		}

		public void CheckShowDailyReward() {
			bClaimed = false;
			btnAds.interactable = false;
			if (GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc.ContainsKey("DailyReward")) {
				string[] vals = GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["DailyReward"].Split(',');
				// If parsing fails, lastdt is DateTime.MinValue, which is earlier than now and on
				// another date, so it reads as a new day.
				System.DateTime.TryParse(vals[0], out System.DateTime lastdt);
				nIdx = int.Parse(vals[1]);
				if (IsNewDay(lastdt)) {
					if (GameManager.Inst.clsSaveLoadManager.clsSaveData.bNewPlayer && nIdx == 0) {
						GameManager.Inst.ShowDailyRewardForNewPlayer(120.0f);
					} else {
						ShowMe(nIdx);
					}
				} else {
					HideMe();
				}
			}else {
				// First run stores the minimum date with day 0, so a later check treats it as a
				// new day.
				GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["DailyReward"] = System.DateTime.MinValue.ToString() + ",0";
				nIdx = 0;
				if(GameManager.Inst.clsSaveLoadManager.clsSaveData.bNewPlayer) {
					GameManager.Inst.ShowDailyRewardForNewPlayer(120.0f);
				}else {
					ShowMe(nIdx);
				}
			}
		}

		void CheckAds() {
			if (SDKMgr.Inst.IsRewardVideoFilled()) {
				this.CancelInvoke();
				btnAds.interactable = true;
				objAdsWait.SetActive(false);
			}
		}

		public void ShowMeDirect() {
			ShowMe(nIdx);
		}

		void ShowMe(int idx) {
			this.gameObject.SetActive(true);
			// Days before idx get the tick, day idx pulses as today, and later days show the
			// clock; lstItems needs at least seven entries.
			for (int i = 0; i < 7; i++) {
				if (i < idx) {
					lstItems[i].SetItemState(1, sptTick, sptClock);
				} else if (i == idx) {
					lstItems[i].SetItemState(0, sptTick, sptClock);
				} else {
					lstItems[i].SetItemState(2, sptTick, sptClock);
				}
			}
			this.InvokeRepeating("CheckAds", 0.0f, 1.0f);
			objAdsWait.SetActive(true);
		}

		void HideMe() {
			lstItems.ForEach((item) => {
				item.AniStop();
			});
			this.CancelInvoke();
			this.gameObject.SetActive(false);
		}

		public void OnClaimClick() {
			// bClaimed blocks a second claim until CheckShowDailyReward runs again; the ads path
			// clears it when the video reports failure, so the player can retry.
			if (!bClaimed) {
				bClaimed = true;
				GameManager.Inst.AddApple(lstItems[nIdx].nRewardCoins, true);
				GameManager.Inst.PlayCoinsReward();
				nIdx++;
				if (nIdx > 6) nIdx = 0;
				GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["DailyReward"] = System.DateTime.Now.ToString() + "," + nIdx.ToString();
				GameManager.Inst.clsSaveLoadManager.Save();
				HideMe();
			}
		}

		public void OnClaimAdsClick() {
			if (!bClaimed) {
				bClaimed = true;
				SDKMgr.Inst.ShowVideoFromDailyReward((ret) => {
					if (ret) {
						this.CancelInvoke();
						// The grant runs 0.3 s after the video callback; CancelInvoke also stops
						// the CheckAds polling first.
						this.Invoke("DoRewardCoins", 0.3f);
					} else {
						bClaimed = false;
					}
				});
			}
		}

		void DoRewardCoins() {
			GameManager.Inst.AddApple(lstItems[nIdx].nRewardCoins * 3, true);
			GameManager.Inst.PlayCoinsReward();
			nIdx++;
			if (nIdx > 6) nIdx = 0;
			GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["DailyReward"] = System.DateTime.Now.ToString() + "," + nIdx.ToString();
			GameManager.Inst.clsSaveLoadManager.Save();
			HideMe();
		}

	}
}
