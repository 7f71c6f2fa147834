/*
 * Vertical health bar whose height is current over total HP. A second "delta" bar trails the main
 * one, and a material flash speeds up as HP drops. SetVal updates the text and heights, either
 * instantly or through two coroutines, then CheckHp reschedules the repeating flash. SubVal
 * subtracts damage and reports whether HP remains. The full length is read from rectBar's height
 * the first time it is needed, so the bar must not be resized before then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HPProgress : MonoBehaviour {

    public RectTransform rectBar;
    public RectTransform rectBarDelta;
    public Text txtNum;
    public float fChgTime=0.3f;
    public Material matHp;

    private float fBarLen;
    private int nCur;
    private int nTotal;

    // Use this for initialization
    void Start() {
        // Caches the full height; SetVal does the same if it runs before Start.
        if (fBarLen == 0) fBarLen = rectBar.sizeDelta.y;
    }

    // Update is called once per frame
    void Update() {

    }

    public void SetVal(int c,int t,bool smooth=false) {

        if (fBarLen == 0) {
            fBarLen = rectBar.sizeDelta.y;
        }

        nCur = c;
        nTotal = t;

        // Right-hand mode shows current/total; otherwise total/current.
        if (GameManager.Inst.clsSaveLoadManager.clsSaveData.bRightHandOn) {
            txtNum.text = c + "/" + t;
        } else {
            txtNum.text = t + "/" + c;
        }

        // Scales HP to bar height, e.g. a 300-unit bar at 25 of 100 HP gives 75.
        float f = fBarLen*c/t;

        // Coroutines cannot start on an inactive object, so inactive or non-smooth bars are sized
        // instantly.
        if (smooth && gameObject.activeSelf) {

            // The delta bar animates over twice the time, so it lags behind the main bar and
            // briefly shows the HP just lost.
            if (gameObject.activeSelf) {
                // change fore h
                StartCoroutine(ChangeForeH(f, fChgTime));
                // change delta h
                StartCoroutine(ChangeForeDeltaH(f, fChgTime*2));

                // One flash marks the change itself, apart from any low-HP flashing that CheckHp
                // schedules.
                DoChgWhite();
            }

        } else {

            rectBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, f);
            rectBarDelta.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, f);
        }

        CheckHp(f);
    }

    public bool SubVal(int n,bool smooth=false) {
        this.nCur -= n;
        // Clamps at zero and returns false; otherwise returns true, e.g. 5 HP minus 3 leaves 2 and
        // true.
        if(this.nCur<=0) {
            this.nCur = 0;
            SetVal(nCur, nTotal, smooth);
            return false;
        } else {
            SetVal(nCur, nTotal, smooth);
            return true;
        }
    }

    public int GetHP() {
        return this.nCur;
    }

    IEnumerator ChangeForeH(float len, float t) {

        float dt = 0;
        // Starts from the bar's present height rather than the previous target.
        float curlen = rectBar.sizeDelta.y;
        float thisLen = 0;
        while (dt < t) {

            thisLen = Mathf.Lerp(curlen, len, dt / t);
            rectBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, thisLen);
            dt += Time.deltaTime;
            yield return null;
        }

        // Snaps to the exact target, because the last loop step stops short of dt/t reaching 1.
        rectBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, len);
    }

    IEnumerator ChangeForeDeltaH(float len, float t) {

        float dt = 0;
        float curlen = rectBarDelta.sizeDelta.y;
        float thisLen = 0;
        while (dt < t) {

            thisLen = Mathf.Lerp(curlen, len, dt / t);
            rectBarDelta.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, thisLen);
            dt += Time.deltaTime;
            yield return null;
        }

        rectBarDelta.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, len);
    }

    IEnumerator ChgWhite(float t) {
        float dt = 0.0f;
        float white = 0.0f;

        while (dt < t) {
            // _HeatValue fades from 1 to 0 over t seconds, a flash that settles back to normal.
            white = Mathf.Lerp(1.0f, 0.0f, dt / t);
            matHp.SetFloat("_HeatValue", white);
            dt += Time.deltaTime;
            yield return null;
        }

        matHp.SetFloat("_HeatValue", 0f);
    }

    private void CheckHp(float curlen) {

        float d = curlen / fBarLen;

        // Cancels the previous flash schedule first, since CheckHp runs on every SetVal.
        CancelInvoke();

        // Below 10% HP the flash repeats every 0.1 s. Between 10% and 50% the period is twice the
        // fraction, e.g. 30% flashes every 0.6 s, so flashing quickens as HP falls.
        if (d < 0.1f) {
            InvokeRepeating("DoChgWhite", 0, 0.1f);
        } else if (d < 0.5f) {
            InvokeRepeating("DoChgWhite", 0, d * 2f);

        } else {
            // normal
            matHp.SetFloat("_HeatValue", 0); //normal
        }
    }

    void DoChgWhite() {
        // Stopping by name works only because ChgWhite is also started by its string name; this
        // restarts the fade instead of running two at once.
        StopCoroutine("ChgWhite");
        if (gameObject.activeSelf) {
            StartCoroutine("ChgWhite", 0.1f);
        }
    }

    private void OnDisable() {
        // Clears the flash schedule and any running bar animations when the bar is hidden.
        StopAllCoroutines();
        CancelInvoke();
    }

}
