/*
 * Red-or-black gamble on a tomato reward. InitMe sets the stake and shows the take, red and black
 * buttons. OnStart spins a ring of lights to a randomly chosen index; the lower half of the ring
 * counts as black and the upper half as red. A win doubles the stake and allows another round, a
 * loss sets it to zero, and OnTake banks the stake through GameManager.AddApple. nLastIdx keeps
 * where the previous spin stopped, so the next spin starts there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIReward : MonoBehaviour
{
    public Text txtTomatoCnt;

    int nTomatoCnt;

    /// <summary>
    /// bIsRed is the colour the player picked; bisRun is true while LightsRun is in progress.
    /// </summary>
    bool bIsRed;
    bool bisRun;

    public GameObject objBtnTake, objBtnRed, objBtnBlack, objBtnHome;
    public Animator aniTomato;

    public SlidingNumber clsTxtTomato;

    public List<Image> lstLights;
    public List<Color> lstColor;

    /// <summary>
    /// nIdx is the light the current spin will stop on and nLastIdx is where it starts; -1 means
    /// not yet chosen.
    /// </summary>
    int nIdx = -1, nLastIdx = -1;

    /// <summary>
    /// Counts consecutive wins, is reset on a loss, and is passed to the win report when the stake
    /// is taken.
    /// </summary>
    int nCombo;

    bool bBig;

    public void InitMe(int i, int tn)
    {
        // Only the first InitMe picks a random starting light; later ones keep the position where
        // the last spin stopped.
        if(nLastIdx == -1)
        {
            nLastIdx = Random.Range(0, lstLights.Count);
        }
        TurnOnLight(nLastIdx);

        nTomatoCnt = tn;
        clsTxtTomato.InitMe(nTomatoCnt);
        objBtnTake.SetActive(true);
        objBtnRed.SetActive(true);
        objBtnBlack.SetActive(true);
        objBtnHome.SetActive(false);
        gameObject.SetActive(true);
        bisRun = false;

        nCombo = 0;
        // Any nonzero i marks the big variant, which selects the Big* SDK reports instead of the
        // Small* ones.
        if (i == 0)
        {
            bBig = false;
        }
        else
        {
            bBig = true;
        }
    }

    public void OnTake()
    {
        // With a zero stake nothing is added or reported; only the buttons switch to the home
        // layout.
        if(nTomatoCnt > 0)
        {
            GameManager.Inst.AddApple(nTomatoCnt);

            // 成功上报
            if (bBig)
            {
                SDKMgr.Inst.BigRedAndBlackWin(nCombo);
            }
            else
            {
                SDKMgr.Inst.SmallRedAndBlackWin(nCombo);
            }

            nTomatoCnt = 0;
            clsTxtTomato.SetNumber(nTomatoCnt, false);

            StopSpin();
        }

        objBtnTake.SetActive(false);
        objBtnRed.SetActive(false);
        objBtnBlack.SetActive(false);
        objBtnHome.SetActive(true);

    }

    public void OnStart(bool isred)
    {
        if(nTomatoCnt == 0)
        {
            return;
        }
        // A colour pressed mid-spin stops it at the already chosen nIdx and settles against the
        // earlier pick. Only on a win does a new spin start, with the newly pressed colour.
        if(bisRun)
        {
            StopAllCoroutines();

            CheckIfWin(iswin => {
                if(iswin)
                {
                    GameWin();
                    bIsRed = isred;
                    nIdx = Random.Range(0, lstLights.Count);
                    StartCoroutine(LightsRun());
                }
                else
                {
                    GameLose();
                }
            });
        }
        else
        {
            bIsRed = isred;
            nIdx = Random.Range(0, lstLights.Count);
            objBtnRed.SetActive(true);
            objBtnBlack.SetActive(true);
            objBtnHome.SetActive(false);

            StartCoroutine(LightsRun());
        }

    }

    public void OnHideMe()
    {
        // The panel closes only once the stake is zero, that is after a take or a loss.
        if(nTomatoCnt == 0)
        {
            StopSpin();

            gameObject.SetActive(false);
        }
    }

    void StopSpin()
    {
        StopAllCoroutines();

        bisRun = false;
        // The stop index becomes the start of the next spin.
        nLastIdx = nIdx;
        TurnOnLight(nIdx);
    }

    void TurnOnLight(int idx, bool snd = false)
    {
        for (int i = 0; i < lstLights.Count; i++)
        {
            // lstColor[1] is the lit colour and lstColor[0] the unlit one, so lstColor needs at
            // least two entries.
            if (i == idx)
            {
                lstLights[i].color = lstColor[1];
            }
            else
            {
                lstLights[i].color = lstColor[0];
            }
        }

        if (snd)
        {
            GameManager.Inst.PlaySnd(22);
        }
    }

    void GameLose()
    {
        // 失败处理
        nCombo = 0;
        if (bBig)
        {
            SDKMgr.Inst.BigRedAndBlackLose();
        }
        else
        {
            SDKMgr.Inst.SmallRedAndBlackLose();
        }
        nTomatoCnt = 0;
        GameManager.Inst.PlaySnd(25);

        clsTxtTomato.SetNumber(nTomatoCnt, false);

        objBtnTake.SetActive(false);
        objBtnRed.SetActive(false);
        objBtnBlack.SetActive(false);
        objBtnHome.SetActive(true);
    }
    void GameWin()
    {
        nCombo++;

        GameManager.Inst.PlaySnd(23);
        aniTomato.SetTrigger("OnTouch");

        // Example: a stake of 5 becomes 10 after one win and 20 after two.
        nTomatoCnt *= 2;
        clsTxtTomato.SetNumber(nTomatoCnt, false);

        objBtnTake.SetActive(true);
        objBtnRed.SetActive(true);
        objBtnBlack.SetActive(true);
        objBtnHome.SetActive(false);
    }

    IEnumerator LightsRun()
    {
        bisRun = true;
        // Three phases: step from nLastIdx toward nIdx at 0.05 s per light, stopping on reaching
        // it; then three full laps from nIdx at 0.03 s; then one slowing lap with waits of 0.03,
        // 0.06, and so on. With 12 lights, the laps take about 1.08 s and the slowing lap 2.34 s.
        int idx = nLastIdx;

        for(int i = 0; i < lstLights.Count; i++)
        {
            idx = (nLastIdx + i) % lstLights.Count;
            TurnOnLight(idx, true);
            if(idx == nIdx)
            {
                break;
            }
            yield return new WaitForSeconds(0.05f);
        }

        for (int i = 0; i < lstLights.Count * 3; i++)
        {
            idx = (nIdx + i) % lstLights.Count;
            TurnOnLight(idx, true);
            yield return new WaitForSeconds(0.03f);
        }

        // This lap ends one light short of nIdx; CheckIfWin's StopSpin then lights nIdx itself.
        for (int i = 0; i < lstLights.Count; i++)
        {
            idx = (nIdx + i) % lstLights.Count;
            TurnOnLight(idx, true);
            yield return new WaitForSeconds(0.03f + i*0.03f);
        }

        // 判断是否亮灯，判断胜负
        bisRun = false;

        CheckIfWin(iswin => {
            if (iswin)
            {
                GameWin();
            }
            else
            {
                GameLose();
            }
        });
    }

    void CheckIfWin(System.Action<bool> cb)
    {
        // StopSpin clears bisRun, lights nIdx and makes it the next start before the result is
        // decided.
        StopSpin();

        // With 12 lights, 12/2 is 6, so red wins on 6–11 and black on 0–5. With 11 lights, 11/2 is
        // 5, so black wins on 0–4 and red on 5–10.
        if (bIsRed && nIdx >= lstLights.Count / 2)
        {
            cb(true);
        }
        else if (!bIsRed && nIdx < lstLights.Count / 2)
        {
            cb(true);
        }
        else
        {
            cb(false);
        }
    }
}
