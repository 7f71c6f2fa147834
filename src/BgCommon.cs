/*
 * Switchable background that picks a sprite from lstSprite by an index kept in the save data's
 * misc dictionary under "CommonBkIdx". InitMe restores and clamps that index. ChgBk advances it
 * cyclically, plays a sound and saves at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class BgCommon : BgBase {

    public List<Sprite> lstSprite;
    public SpriteRenderer clsSprite;

    private int nCurIdx;

    public override void InitMe() {

        // ============
        // load bk idx
        // ============


        if (GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc.ContainsKey("CommonBkIdx")) {
            // int.Parse throws if the stored string is not an integer.
            nCurIdx = int.Parse(GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["CommonBkIdx"]);
        } else {
            nCurIdx = 0;
            GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["CommonBkIdx"] = "0";
        }

        if (nCurIdx < 0) {
            nCurIdx = 0;
        }

        // Clamps to the last sprite, e.g. a stored 5 with 3 sprites shows index 2; the stored
        // string stays 5 until ChgBk writes a new one.
        if (nCurIdx >= lstSprite.Count) {
            nCurIdx = lstSprite.Count - 1;
        }

        clsSprite.sprite = lstSprite[nCurIdx];

        base.InitMe();
    }


    public int ChgBk() {

        // Wraps past the end, e.g. with 3 sprites index 2 becomes 0.
        nCurIdx++;

        if (nCurIdx >= lstSprite.Count) {
            nCurIdx = 0;
        }

        clsSprite.sprite = lstSprite[nCurIdx];
        GameManager.Inst.PlaySnd(2);

        GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["CommonBkIdx"] = nCurIdx.ToString();
        GameManager.Inst.clsSaveLoadManager.Save();

        return nCurIdx;
    }

    /// <summary>
    /// Drops the returned index, for callers that need a void method.
    /// </summary>
    public void ChgBkOnly() {
        this.ChgBk();
    }

    public int GetBkID() {
        return this.nCurIdx;
    }
}
