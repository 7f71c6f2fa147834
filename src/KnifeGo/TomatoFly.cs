/*
 * Plays a two-stage flight for one tomato and reports its arrival to the UIGotTomato that started
 * it. InitMe places the object, shrinks it to zero and plays a sound, then grows it and moves it
 * to spos together over fMoveInTime. When that move completes, a rotation to z 0 and a move to the
 * stored target start after delaytime and run over fMoveTime. At the end a second sound plays and
 * TomatoMoveEnd receives this object.
 */
using System.Collections;
using UnityEngine;

namespace KnifeGo {
    public class TomatoFly : MonoBehaviour {
        public iTween.EaseType ScaleEaseType = iTween.EaseType.easeOutElastic;
        public iTween.EaseType RotateEaseType;
        public iTween.EaseType MoveEaseType;
        public iTween.EaseType MoveInEaseType = iTween.EaseType.easeOutElastic;

        public float fMoveInTime = 0.5f;
        public float fMoveTime = 2.0f;

        Vector3 v3TargetPos;
        /// <summary>
        /// Set in InitMe and called by OnMoveEnd, so the flight must be started through InitMe.
        /// </summary>
        UIGotTomato clsUIGotTomato;
        /// <summary>
        /// Wait before the second stage's rotation and move begin.
        /// </summary>
        float delaytime = 0.5f;

        /// <summary>
        /// Init活动开始播放
        /// </summary>
        /// <param name="cpos">本对象的坐标</param>
        /// <param name="spos">目标窗体内的其实坐标</param>
        /// <param name="rot">对象的Rotation</param>
        /// <param name="tpos">目标飞行坐标</param>
        /// <param name="frm">发起方窗体</param>
        public void InitMe(Vector3 cpos, Vector3 spos, Quaternion rot, Vector3 tpos, UIGotTomato frm) {
            this.clsUIGotTomato = frm;
            this.transform.position = cpos;
            this.transform.rotation = rot;
            this.v3TargetPos = tpos;

            // Starting at zero scale lets ZoomIn grow the object from nothing while it moves in.
            this.transform.localScale = Vector3.zero;
            this.gameObject.SetActive(true);
            GameManager.Inst.PlaySnd((int)AudioMap.Snd.GetPrize);
            MoveIn(spos);
            ZoomIn();
        }

        public void HideMe() {
            // Stopping the tweens first keeps a pending OnMoveInEnd or OnMoveEnd from running
            // after the object is hidden.
            iTween.Stop(this.gameObject);
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// 整体放大效果
        /// </summary>
        void ZoomIn() {
            Hashtable ha = new Hashtable();
            this.transform.localScale = Vector3.zero;
            ha.Add("scale", Vector3.one);
            ha.Add("islocal", true);
            ha.Add("easetype", this.ScaleEaseType);
            ha.Add("time", fMoveInTime);

            iTween.ScaleTo(this.gameObject, ha);
        }

        /// <summary>
        /// 入场效果
        /// </summary>
        /// <param name="to">移动到的坐标</param>
        void MoveIn(Vector3 to) {
            Hashtable ha = new Hashtable();
            ha.Add("position", to);
            ha.Add("oncomplete", "OnMoveInEnd");
            ha.Add("easetype", this.MoveInEaseType);
            ha.Add("time", fMoveInTime);
            ha.Add("oncompletetarget", this.gameObject);

            iTween.MoveTo(this.gameObject, ha);
        }

        /// <summary>
        /// 进场动画播放完毕之后
        /// </summary>
        void OnMoveInEnd() {
            // An object hidden by HideMe does not start the second stage.
            if (this.gameObject.activeSelf) {
                DoRotate();
                DoMove();
            }
        }

        void DoRotate() {
            Hashtable ha = new Hashtable();
            // Only the local z angle is tweened, back to 0 from the rotation given to InitMe.
            ha.Add("z", 0f);
            ha.Add("delay", delaytime);
            ha.Add("islocal", true);
            ha.Add("easetype", this.RotateEaseType);
            ha.Add("time", fMoveTime);

            iTween.RotateTo(this.gameObject, ha);
        }

        /// <summary>
        /// 移动效果运行
        /// </summary>
        void DoMove() {
            Hashtable ha = new Hashtable();
            ha.Add("position", v3TargetPos);
            ha.Add("delay", delaytime);
            ha.Add("oncomplete", "OnMoveEnd");
            ha.Add("easetype", this.MoveEaseType);
            ha.Add("time", fMoveTime);
            ha.Add("oncompletetarget", this.gameObject);

            iTween.MoveTo(this.gameObject, ha);
        }

        void OnMoveEnd() {
            GameManager.Inst.PlaySnd((int)AudioMap.Snd.FirePrize);

            this.clsUIGotTomato.TomatoMoveEnd(this);
        }
    }
}
