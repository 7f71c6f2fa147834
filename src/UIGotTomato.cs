/*
 * Plays the tomato reward burst. ShowMe notes the saved count, adds the reward to the data at
 * once, and 0.2 s later DoAdd works out one target pose per tomato on a spiral around the count
 * label. AddTomato then launches one fly object every fDetaTime, reusing pooled ones. Each
 * TomatoFly reports back through TomatoMoveEnd, which raises the shown total one step at a time.
 * When all have arrived, the flies return to the pool and the panel closes. lstTomatoFly holds the
 * active flies and lstTomatoFlyLib the idle pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIGotTomato : MonoBehaviour
{
    public Text txtCount;
    public Transform transFirstPos;
    public GameObject preTomatoFly;

    [Tooltip("圆周分为多少份")]
    public int nCircleCount = 12;

    [Tooltip("每个点离开圆心的增量")]
    public float fDetaY = 60.0f;

    [Tooltip("间隔多久产生一个新点（秒）")]
    public float fDetaTime = 0.1f;

    [Tooltip("目标位置")]
    public Transform transTomatoCnt;

    /// <summary>
    /// nCount is how many tomatoes fly in this burst; nCnt is how many have arrived so far.
    /// </summary>
    int nCount;
    int nCnt;

    /// <summary>
    /// Taken before AddTomatoOnlyData adds the reward, so the shown total can climb from the old
    /// value to the new one.
    /// </summary>
    int nCurTomatoCnt;

    List<TomatoFly> lstTomatoFlyLib;
    List<TomatoFly> lstTomatoFly;
    class PosInfo
    {
        public Vector3 pos;
        public Quaternion rot;
    }
    List<PosInfo> lstPosInfo;
    /// <summary>
    /// Captured from transFirstPos on the first ShowMe only. DoAdd moves transFirstPos itself, so
    /// each later burst rebuilds its positions from this copy.
    /// </summary>
    PosInfo piInitPos;

    public void ShowMe(int tc)
    {
        nCurTomatoCnt = GameManager.Inst.clsSaveLoadManager.clsSaveData.nApple;

        GameManager.Inst.AddTomatoOnlyData(tc);


        if (lstTomatoFlyLib == null)
        {
            lstTomatoFlyLib = new List<TomatoFly>();
        }
        if(lstTomatoFly == null)
        {
            lstTomatoFly = new List<TomatoFly>();
        }
        // Flies still active from an unfinished burst are hidden and returned to the pool before
        // the new burst starts.
        lstTomatoFly.ForEach(item => {
            item.HideMe();
            lstTomatoFlyLib.Add(item);
        });
        lstTomatoFly.Clear();


        if (lstPosInfo == null)
        {
            lstPosInfo = new List<PosInfo>();
        }
        if(piInitPos == null)
        {
            piInitPos = new PosInfo();
            piInitPos.pos = transFirstPos.position;
            piInitPos.rot = transFirstPos.rotation;
        }
        lstPosInfo.Clear();


        gameObject.SetActive(true);

        // Stops an earlier DoAdd or AddTomato run, so only one burst is ever in progress.
        StopAllCoroutines();
        CancelInvoke();

        nCount = tc;
        nCnt = 0;
        txtCount.text = nCount.ToString();

        Invoke("DoAdd", 0.2f);
    }
    void DoAdd()
    {
        float fDetaAn = -360.0f / nCircleCount;
        for (int i = 0; i < nCount; i++)
        {
            // Example with nCircleCount 12 and fDetaY 60: tomato 3 starts 180 units above the
            // first position and is then rotated by -90 degrees (3 × -30) about the z axis through
            // the label, so the points spiral outward.
            transFirstPos.position = new Vector3(piInitPos.pos.x, piInitPos.pos.y + fDetaY * i, piInitPos.pos.z);
            transFirstPos.rotation = piInitPos.rot;
            transFirstPos.RotateAround(txtCount.transform.position, Vector3.forward, fDetaAn * i);
            PosInfo piInfo = new PosInfo();
            piInfo.pos = transFirstPos.position;
            piInfo.rot = transFirstPos.rotation;
            lstPosInfo.Add(piInfo);
        }
        StartCoroutine(AddTomato());
    }
    IEnumerator AddTomato()
    {
        for (int i = 0; i < nCount; i++)
        {
            TomatoFly tf = null;
            if (lstTomatoFlyLib.Count > 0)
            {
                tf = lstTomatoFlyLib[0];
                lstTomatoFlyLib.RemoveAt(0);
            }
            else
            {
                tf = GameObject.Instantiate(preTomatoFly, txtCount.transform).GetComponent<TomatoFly>();
            }
            lstTomatoFly.Add(tf);
            tf.InitMe(txtCount.transform.position, lstPosInfo[i].pos, lstPosInfo[i].rot, transTomatoCnt.position, this);

            // The label counts down the tomatoes still to launch; it shows 0 once the last one is
            // sent.
            txtCount.text = (nCount - i - 1).ToString();

            yield return new WaitForSeconds(fDetaTime);
        }
    }
    public void TomatoMoveEnd(TomatoFly tf)
    {
        tf.HideMe();
        nCnt++;

        // Display only: the data was already updated in ShowMe, so this just advances the shown
        // total by one per arrival.
        GameManager.Inst.AddTomatoOnlyShow(nCurTomatoCnt + nCnt);

        // Only the arrival that makes nCnt equal to nCount returns the flies to the pool and
        // closes the panel.
        if (nCnt == nCount)
        {
            lstTomatoFly.ForEach(item => {
                item.HideMe();
                lstTomatoFlyLib.Add(item);
            });
            lstTomatoFly.Clear();

            OnClickMe();
        }
    }

    public void OnClickMe()
    {
        GameManager.Inst.UpdateTomatoCnt();

        gameObject.SetActive(false);
    }

}
