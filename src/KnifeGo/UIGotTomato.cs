/*
 * Plays the reward animation for collected tomatoes. ShowMe saves the new total at once and
 * remembers the old one. After 0.2 s, DoAdd computes one start point per tomato around the count
 * text, and the AddTomato coroutine then launches one flyer every fDetaTime seconds toward the
 * counter. Each flyer reports back through TomatoMoveEnd, which raises the shown total. When all
 * have arrived, the flyers return to the pool and the panel closes. lstTomatoFly holds the flyers
 * in use, and lstTomatoFlyLib holds the hidden ones kept for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace KnifeGo
{
    public class UIGotTomato : MonoBehaviour
    {
        public Text txtCount;

        public Transform transFirstPos;

        public GameObject preTomatoFly;

        [Tooltip("目标位置")]
        public Transform transTomatoCnt;

        [Tooltip("圆周分为多少份")]
        public int nCircleCount = 12;

        [Tooltip("每个点离开圆心的增量")]
        public float fDetaY = 60;

        [Tooltip("间隔多久产生一个新点（秒）")]
        public float fDetaTime = 0.1f;

        /// <summary>
        /// The number of tomatoes in the current run.
        /// </summary>
        private int nCount;

        /// <summary>
        /// The number of flyers that have arrived so far in this run.
        /// </summary>
        private int nCnt;

        /// <summary>
        /// The saved count before this run's tomatoes were added; the shown total counts up from
        /// it.
        /// </summary>
        private int nCurTomatoCnt;

        private List<TomatoFly> lstTomatoFlyLib;

        private List<TomatoFly> lstTomatoFly;

        private class PosInfo
        {
            public Vector3 pos;
            public Quaternion rot;
        }

        private List<PosInfo> lstPosInfo;

        /// <summary>
        /// Captured once, on the first ShowMe, because DoAdd moves transFirstPos; every later point
        /// calculation starts from this copy.
        /// </summary>
        private PosInfo piInitPos;

        public void ShowMe(int tc)
        {
            // This is read before AddTomatoOnlyData, so the baseline excludes the tomatoes being
            // added.
            nCurTomatoCnt = GameManager.Inst.clsSaveLoadManager.clsSaveData.nApple;

            GameManager.Inst.AddTomatoOnlyData(tc, true);

            if (null == lstTomatoFlyLib) { lstTomatoFlyLib = new List<TomatoFly>(); }
            if (null == lstTomatoFly) { lstTomatoFly = new List<TomatoFly>(); }

            // Flyers left over from an interrupted run are hidden and returned to the pool before
            // the new run starts.
            lstTomatoFly.ForEach((TomatoFly item) => {
                item.HideMe();
                lstTomatoFlyLib.Add(item);
            });
            lstTomatoFly.Clear();

            if(null == lstPosInfo)
            {
                lstPosInfo = new List<PosInfo>();
            }

            if(null == piInitPos)
            {
                piInitPos = new PosInfo();
                piInitPos.pos = transFirstPos.position;
                piInitPos.rot = transFirstPos.rotation;
            }

            lstPosInfo.Clear();

            gameObject.SetActive(true);

            // This stops the previous run's coroutine and any pending DoAdd, so a restart does not
            // spawn twice.
            StopAllCoroutines();
            CancelInvoke();

            nCount = tc;
            nCnt = 0;

            txtCount.text = "" + nCount;

            Invoke("DoAdd", 0.2f);
        }

        private void DoAdd()
        {
            //每个间隔的角度
            float fDetaAng = -360.0f / nCircleCount;

            // Point i starts at the initial spot raised by fDetaY*i, then is rotated about the
            // count text by fDetaAng*i. With the defaults (12 parts, 60 units), i=3 lies 180 units
            // up, turned -90 degrees about z. The points spiral outward; past 12 the angles repeat
            // at larger radii.
            for (int i = 0; i < nCount; i++)
            {
                //计算所有起始位置
                transFirstPos.position = new Vector3(piInitPos.pos.x, piInitPos.pos.y + fDetaY * i, piInitPos.pos.z);
                transFirstPos.rotation = piInitPos.rot;

                transFirstPos.RotateAround(txtCount.transform.position, Vector3.forward, fDetaAng * i);

                PosInfo pi = new PosInfo();
                pi.pos = transFirstPos.position;
                pi.rot = transFirstPos.rotation;

                lstPosInfo.Add(pi);
            }

            //生成Tomato进行移动飞行
            StartCoroutine(AddTomato());
        }

        private IEnumerator AddTomato()
        {
            for (int i=0; i < nCount; i++)
            {
                TomatoFly tf = null;
                if(lstTomatoFlyLib.Count > 0)
                {
                    tf = lstTomatoFlyLib[0];
                    lstTomatoFlyLib.RemoveAt(0);
                }
                else
                {
                    GameObject go = GameObject.Instantiate(preTomatoFly, txtCount.transform);
                    tf = go.GetComponent<TomatoFly>();
                }

                lstTomatoFly.Add(tf);

                // The flyer leaves the count text, passes its own start point, then heads for
                // transTomatoCnt. Passing this lets it call TomatoMoveEnd.
                tf.InitMe(txtCount.transform.position, lstPosInfo[i].pos, lstPosInfo[i].rot, transTomatoCnt.position, this);

                // The text counts down as each tomato leaves and reads 0 after the last.
                txtCount.text = "" + (nCount - i - 1);

                yield return new WaitForSeconds(fDetaTime);
            }
        }

        public void TomatoMoveEnd(TomatoFly tf)
        {
            tf.HideMe();

            nCnt++;
            // The shown total is the baseline plus the arrivals; with a baseline of 40, the third
            // arrival shows 43.
            GameManager.Inst.AddTomatoOnlyShow(nCurTomatoCnt + nCnt, false);
            // With nCount 0, no flyer is ever launched, so this never runs and the panel stays
            // open until OnClickMe is called directly.
            if(nCnt == nCount)
            {
                lstTomatoFly.ForEach((TomatoFly item) => {
                    item.HideMe();
                    lstTomatoFlyLib.Add(item);
                });
                lstTomatoFly.Clear();

                OnClickMe();
            }
        }

        public void OnClickMe()
        {
            GameManager.Inst.UpdateTomatoCnt(false);
            gameObject.SetActive(false);
        }
    }
}
