/*
 * Cooldown button for a reward. When nTime seconds have passed since the last claim it shows the
 * exclamation mark; otherwise txtTime counts down once a second through InvokeRepeating. Clicking
 * while the mark shows stamps the claim time in the save data, opens the reward panel with nTomato
 * and restarts the countdown.
 */
using UnityEngine;
using UnityEngine.UI;


public class BtnTimeReward : MonoBehaviour {

    public GameObject objExclam;
    public Text txtTime;
    public UIReward clsUIReward;


    public int nTime = 10;
    public int nTomato = 10;

    private int nSec;

    public void InitMe(System.DateTime lasttime) {
        // calc 
        System.DateTime t_now = System.DateTime.Now;

        // Stops a countdown left running from an earlier InitMe so repeating UpdateTime calls do
        // not stack.
        CancelInvoke();

        if (t_now.AddSeconds(-nTime) >= lasttime) {

            objExclam.SetActive(true);
            txtTime.gameObject.SetActive(false);
        } else {

            objExclam.SetActive(false);
            txtTime.gameObject.SetActive(true);
            System.TimeSpan t_sub = t_now.Subtract(lasttime);

            // Remaining seconds, e.g. nTime 10 with 3 seconds elapsed gives 7.
            nSec = nTime - (int)t_sub.TotalSeconds;
            InvokeRepeating("UpdateTime", 0, 1);
        }
    }

    public void OnClick(int i) {
        if (objExclam.activeSelf) {

            objExclam.SetActive(false);
            txtTime.gameObject.SetActive(true);
            nSec = nTime;

            // write record
            if (i == 0) {
                GameManager.Inst.clsSaveLoadManager.clsSaveData.dtTimeReward = System.DateTime.Now;
            } else {
                GameManager.Inst.clsSaveLoadManager.clsSaveData.dtDailyReward = System.DateTime.Now;
            }

            CancelInvoke();
            DoReward(i);
            InvokeRepeating("UpdateTime", 0, 1);
        }
    }

    void UpdateTime() {

        if (nSec <= 0) {
            nSec = 0;
            CancelInvoke();
            objExclam.SetActive(true);
            txtTime.gameObject.SetActive(false);
        } else {
            // Shows hours:minutes:seconds, e.g. 3725 seconds becomes 01:02:05.
            txtTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", nSec / 3600, (nSec % 3600) / 60, (nSec % 60));
        }

        nSec--;
    }

    private void DoReward(int i) {

        clsUIReward.InitMe(i, nTomato);
    }

    public void ClearCD() {
        // Zero makes the next UpdateTime tick of a running countdown show the exclamation mark.
        nSec = 0;
    }
}
