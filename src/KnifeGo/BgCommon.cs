/*
 * Switches a sprite background through lstSprite and keeps the chosen index in dicMisc under
 * "CommonBkIdx", so the choice survives restarts. InitMe restores the index and ChgBk steps to the
 * next one and saves it. Both also toggle objFxXmas and the music by index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace KnifeGo {
	public class BgCommon : BgBase {
		public List<Sprite> lstSprite;
		public SpriteRenderer clsSprite;
		public GameObject objFxXmas;

		int nCurIdx;

		public override void InitMe() {
			if (GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc.ContainsKey("CommonBkIdx")) { 
				nCurIdx = int.Parse(GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["CommonBkIdx"]);
			} else {
				nCurIdx = GameManager.Inst.clsSaveLoadManager.nDefaultBgIdx;
				GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["CommonBkIdx"] = nCurIdx.ToString();
			}
			// A saved index outside the list is clamped: with 10 sprites, -3 becomes 0 and 20
			// becomes 9.
			if (nCurIdx < 0) nCurIdx = 0;
			if (nCurIdx >= lstSprite.Count) nCurIdx = lstSprite.Count - 1;
			clsSprite.sprite = lstSprite[nCurIdx];

			// Only index 14 turns on objFxXmas and passes the saved music setting to PlayMusic;
			// every other index passes false.
			if (nCurIdx == 14) {
				objFxXmas.SetActive(true);
				GameManager.Inst.PlayMusic(GameManager.Inst.clsSaveLoadManager.GetMusic());
			} else {
				objFxXmas.SetActive(false);
				GameManager.Inst.PlayMusic(false);
			}

			base.InitMe();
		}

		public int ChgBk() {
			nCurIdx++;
			// Wraps around: with 10 sprites, index 9 steps back to 0.
			if (nCurIdx >= lstSprite.Count) nCurIdx = 0;
			clsSprite.sprite = lstSprite[nCurIdx];
			GameManager.Inst.PlaySnd(2);

			GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["CommonBkIdx"] = nCurIdx.ToString();
			GameManager.Inst.clsSaveLoadManager.Save();

			if (nCurIdx == 14) {
				objFxXmas.SetActive(true);
				GameManager.Inst.PlayMusic(GameManager.Inst.clsSaveLoadManager.GetMusic());
			} else {
				objFxXmas.SetActive(false);
				GameManager.Inst.PlayMusic(false);
			}
			return nCurIdx;
		}

		public void ChgBkOnly() { 
			ChgBk();
		}

		public int GetBkID() { 
			return nCurIdx;
		}
	}
}
