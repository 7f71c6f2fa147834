/*
 * Drives this transform's rotation from a small script. RunLan splits it on semicolons, and
 * CreateLanNode turns each comma-separated entry into a motion node or into an immediate knife,
 * hinder or circle-HP effect. Nodes run one at a time: RunNode dispatches through DoFunc to a
 * coroutine whose end calls RunNextNodeCb with the next index, until an index passes the list end,
 * and a return node jumps back to form loops. fCurSpeed carries the signed speed between nodes so
 * each motion fades from the last, and fSpeedRate stretches durations while slowing speeds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KnifeGo
{
    public class CircleRun : MonoBehaviour
    {
        /// <summary>
        /// In the code, the numeric fields of rotate and stop entries are used as durations in
        /// seconds, and the speed field as degrees per second.
        /// </summary>
        public enum LanCommand
        {
            UnKnow,
            ClockWise,//+,min,max,speed,顺时针
            ClockWiseConst,//+c,angle,speed,顺时针
            AntiClockWise,//-,min,max,speed,逆时针
            AntiClockWiseConst,//-c,angle,speed,逆时针
            Stop,//*,min,max,停止
            StopConst,//*c,t,停止 t秒
            ForeConst,//Fc,sec
            Swing,//s,sec,speed,顺时针，逆时针交替摇摆
            Return,//r,index
        }

        /// <summary>
        /// One parsed motion entry. nIdx is its position in lstLanNodes and is used to continue
        /// with nIdx + 1. nJump is a return's target index, and fMin holds the fixed duration of
        /// constant entries.
        /// </summary>
        private class LanNode
        {
            public int nIdx;
            public LanCommand lanCmd;
            public int nJump;
            public float fMin;
            public float fMax;
            public float fSpeed;
        }

        List<LanNode> lstLanNodes;

        /// <summary>
        /// Length in seconds of the speed fade at the start of every rotate or stop node,
        /// multiplied by fSpeedRate.
        /// </summary>
        public float fFadeTime = 0.8f;
        /// <summary>
        /// Time scale for motion: durations are multiplied and speeds divided by it, so 2 makes
        /// each node last twice as long at half speed, covering about the same angle.
        /// </summary>
        public float fSpeedRate = 1;
        float fDRate = 1;

        /// <summary>
        /// Signed angular speed in degrees per second, positive turning about Vector3.back. Each
        /// DoRotate fades from this value and leaves its target here.
        /// </summary>
        float fCurSpeed;

        /// <summary>
        /// Constant and random variants share a handler, which checks lanCmd to decide whether to
        /// draw a random duration.
        /// </summary>
        Dictionary<LanCommand, System.Action<LanNode, System.Action<int>>> DoFunc;
        System.Action<int, bool> aSetKnife;
        System.Action<int, int, bool> aSetHinder;
        Quaternion quaternionStart;

        void Awake()
        {
            quaternionStart = transform.rotation;
            RegFunc();
        }
        void RegFunc()
        {
            if (DoFunc == null)
            {
                DoFunc = new Dictionary<LanCommand, System.Action<LanNode, System.Action<int>>>();
                DoFunc.Add(LanCommand.UnKnow, DoUnKnow);
                DoFunc.Add(LanCommand.ClockWise, DoClockWise);
                DoFunc.Add(LanCommand.ClockWiseConst, DoClockWise);
                DoFunc.Add(LanCommand.AntiClockWise, DoAntiClockWise);
                DoFunc.Add(LanCommand.AntiClockWiseConst, DoAntiClockWise);
                DoFunc.Add(LanCommand.Stop, DoStop);
                DoFunc.Add(LanCommand.StopConst, DoStop);
                DoFunc.Add(LanCommand.ForeConst, DoFore);
                DoFunc.Add(LanCommand.Swing, DoSwing);
                DoFunc.Add(LanCommand.Return, DoReturn);
            }
        }

        string curLan;
        /// <summary>
        /// Callbacks are stored before parsing because CreateLanNode calls them while reading
        /// entries. The script must yield at least one motion node, since node 0 is read
        /// unconditionally.
        /// </summary>
        public void RunLan(float drate, string lan, System.Action<int, bool> setKnife, System.Action<int,int,bool> setHinder,System.Action endHinder)
        {
            transform.rotation = quaternionStart;
            aSetKnife = setKnife;
            aSetHinder = setHinder;
            RegFunc();

            StopAllCoroutines();
            if (lstLanNodes == null)
            {
                lstLanNodes = new List<LanNode>();
            }
            else
            {
                lstLanNodes.Clear();
            }
            curLan = lan;
            fDRate = drate;
            string[] strs = lan.Split(';');
            for (int i = 0; i < strs.Length; i++)
            {
                // Indices count only the nodes kept, so side-effect entries take no slot. In
                // k,1,3;+,2,4,90;r,0 the k runs now, + is node 0, and r,0 is node 1, looping back
                // to 0.
                var node = CreateLanNode(lstLanNodes.Count, drate, strs[i]);
                if (node != null)
                    lstLanNodes.Add(node);
            }
            endHinder();

            // Presetting the first node's signed speed makes its fade run from target to target at
            // rate 1, so the first motion starts at full speed instead of ramping up.
            fCurSpeed = lstLanNodes[0].lanCmd == LanCommand.AntiClockWise || lstLanNodes[0].lanCmd == LanCommand.AntiClockWiseConst ? -lstLanNodes[0].fSpeed : lstLanNodes[0].fSpeed;
            RunNode(lstLanNodes[0]);
        }

        /// <summary>
        /// Restarts at node 0 without restoring the start rotation or reparsing, so parse-time
        /// effects are not repeated. Random durations inside nodes are drawn again as they run.
        /// </summary>
        public void ReRunLan()
        {
            StopAllCoroutines();
            if (lstLanNodes != null)
            {
                fCurSpeed = lstLanNodes[0].lanCmd == LanCommand.AntiClockWise || lstLanNodes[0].lanCmd == LanCommand.AntiClockWiseConst ? -lstLanNodes[0].fSpeed : lstLanNodes[0].fSpeed;
                RunNode(lstLanNodes[0]);
            }
        }

        //clockwise(+) min max speed  [+,90,200,3.0]
        //antiClockwise(-) min max speed  [-,-45,5,3.0]
        //stop(*) min max  [*,1,2]
        //setKnife  [k,min,max]
        //setHinder  [h,idx,min,max]
        //jump||circle  [r,i]
        void RunNode(LanNode node)
        {
            if (gameObject.activeSelf && DoFunc != null && DoFunc.ContainsKey(node.lanCmd))
            {
                DoFunc[node.lanCmd](node, RunNextNodeCb);
            }
        }
        void RunNextNodeCb(int idx)
        {
            // An index past the end stops the script, so a script with no return node runs once.
            if (idx < lstLanNodes.Count)
            {
                RunNode(lstLanNodes[idx]);
            }
        }

        /// <summary>
        /// The field count picks the grammar. Entries that only trigger an effect return null and
        /// are left out of the node list.
        /// </summary>
        LanNode CreateLanNode(int idx, float drate, string node)
        {
            var strs = node.Split(',');
            if (strs.Length == 4)
            {
                LanCommand cmd = LanCommand.UnKnow;
                switch (strs[0])
                {
                    case "+":
                        cmd = LanCommand.ClockWise;
                        break;
                    case "-":
                        cmd = LanCommand.AntiClockWise;
                        break;
                    // Places a hinder at a random whole angle. Random.Range with ints excludes the
                    // max, so h,2,10,20 puts hinder 2 at 10 to 19 with flag true; H does the same
                    // with false. No node is produced.
                    case "h":
                        int hidx = int.Parse(strs[1]);
                        int hmin = int.Parse(strs[2]);
                        int hmax = int.Parse(strs[3]);
                        int hangle = hmin;
                        if (hmin < hmax)
                        {
                            hangle = Random.Range(hmin, hmax);
                        }
                        if (aSetHinder != null)
                        {
                            aSetHinder(hidx, hangle, true);
                        }
                        break;
                    case "H":
                        int Hidx = int.Parse(strs[1]);
                        int Hmin = int.Parse(strs[2]);
                        int Hmax = int.Parse(strs[3]);
                        int Hangle = Hmin;
                        if (Hmin < Hmax)
                        {
                            Hangle = Random.Range(Hmin, Hmax);
                        }
                        if (aSetHinder != null)
                        {
                            aSetHinder(Hidx, Hangle, false);
                        }
                        break;
                    default:
                        cmd = LanCommand.UnKnow;
                        break;
                }
                if (cmd != LanCommand.UnKnow)
                {
                    // Speed is scaled by drate: +,2,4,90 with drate 1.5 gives a 2 to 4 second
                    // clockwise turn at 135 degrees per second.
                    return new LanNode() { lanCmd = cmd, nIdx = idx, fMin = float.Parse(strs[1]), fMax = float.Parse(strs[2]), fSpeed = float.Parse(strs[3]) * drate };
                }
            }
            else if (strs.Length == 3)
            {
                if (strs[0] == "*")
                {
                    return new LanNode() { lanCmd = LanCommand.Stop, nIdx = idx, fMin = float.Parse(strs[1]), fMax = float.Parse(strs[2]) };
                }
                if (strs[0] == "+c")
                {
                    return new LanNode() { lanCmd = LanCommand.ClockWiseConst, nIdx = idx, fMin = float.Parse(strs[1]), fSpeed = float.Parse(strs[2]) * drate };
                }
                if (strs[0] == "-c")
                {
                    return new LanNode() { lanCmd = LanCommand.AntiClockWiseConst, nIdx = idx, fMin = float.Parse(strs[1]), fSpeed = float.Parse(strs[2]) * drate };
                }
                if (strs[0] == "s")
                {
                    return new LanNode() { lanCmd = LanCommand.Swing, nIdx = idx, fMin = float.Parse(strs[1]), fSpeed = float.Parse(strs[2]) };
                }

                // For the remaining three-field entries, a whole number is drawn from [min, max).
                // k and K pass it to the knife callback and c sets circle HP, while hc and Hc pass
                // the two raw fields as index and angle.
                int min = int.Parse(strs[1]);
                int max = int.Parse(strs[2]);
                int t = min;
                if (min < max)
                {
                    t = Random.Range(min, max);
                }
                switch (strs[0])
                {
                    case "k":
                        if (aSetKnife != null)
                        {
                            aSetKnife(t, true);
                        }
                        break;
                    case "K":
                        if (aSetKnife != null)
                        {
                            aSetKnife(t, false);
                        }
                        break;
                    case "hc":
                        if (aSetHinder != null)
                        {
                            aSetHinder(int.Parse(strs[1]), int.Parse(strs[2]), true);
                        }
                        break;
                    case "Hc":
                        if (aSetHinder != null)
                        {
                            aSetHinder(int.Parse(strs[1]), int.Parse(strs[2]), false);
                        }
                        break;
                    case "c":
                        GameManager.Inst.SetCircleHP(t);
                        break;
                    default:
                        break;
                }
            }
            else if (strs.Length == 2)
            {
                // Two-field entries: r, Fc and *c become nodes, while kc, Kc and cc apply their
                // fixed values at once.
                switch (strs[0])
                {
                    case "r":
                        return new LanNode() { lanCmd = LanCommand.Return, nIdx = idx, nJump = int.Parse(strs[1]) };
                    case "Fc":
                        return new LanNode() { lanCmd = LanCommand.ForeConst, nIdx = idx, fMin = float.Parse(strs[1]) };
                    case "*c":
                        return new LanNode() { lanCmd = LanCommand.StopConst, nIdx = idx, fMin = float.Parse(strs[1]) };
                    case "kc":
                        if (aSetKnife != null)
                        {
                            aSetKnife(int.Parse(strs[1]), true);
                        }
                        break;
                    case "Kc":
                        if (aSetKnife != null)
                        {
                            aSetKnife(int.Parse(strs[1]), false);
                        }
                        break;
                    case "cc":
                        GameManager.Inst.SetCircleHP(int.Parse(strs[1]));
                        break;
                    default:
                        break;
                }
            }
            return null;
        }

        void DoUnKnow(LanNode node, System.Action<int> cb)
        {
            cb(node.nIdx + 1);
        }
        /// <summary>
        /// The random variant draws a float duration in [fMin, fMax], and the constant one uses
        /// fMin. The chain continues through RunNextNodeCb with the node's index plus one.
        /// </summary>
        void DoClockWise(LanNode node, System.Action<int> cb)
        {
            float d = node.fMin;
            if (node.lanCmd == LanCommand.ClockWise && node.fMin < node.fMax)
            {
                d = Random.Range(node.fMin, node.fMax);
            }
            StartCoroutine(DoRotate(node.nIdx, d, node.fSpeed, (int idx) =>
            {
                RunNextNodeCb(idx + 1);
            }));
        }
        void DoAntiClockWise(LanNode node, System.Action<int> cb)
        {
            float d = node.fMin;
            if (node.lanCmd == LanCommand.AntiClockWise && node.fMin < node.fMax)
            {
                d = Random.Range(node.fMin, node.fMax);
            }
            StartCoroutine(DoRotate(node.nIdx, d, -node.fSpeed, (int idx) =>
            {
                RunNextNodeCb(idx + 1);
            }));
        }
        /// <summary>
        /// Fades from fCurSpeed to the target over fFadeTime * fSpeedRate, then holds that speed
        /// until t * fSpeedRate seconds have passed in total. With fCurSpeed 0, speed 90, fade 0.8
        /// and t 3, it ramps for 0.8 s and turns at 90 for 2.2 s. If t is shorter than the fade,
        /// the node lasts the whole fade.
        /// </summary>
        IEnumerator DoRotate(int idx, float t, float speed, System.Action<int> cb)
        {
            float dt = 0;

            float fs = fCurSpeed;
            float tdt = 0;
            float targetspeed = speed / fSpeedRate;
            while (dt < fFadeTime * fSpeedRate)
            {
                fs = Mathf.Lerp(fCurSpeed, targetspeed, dt / (fFadeTime * fSpeedRate));
                tdt = Time.deltaTime;
                transform.Rotate(Vector3.back, fs * tdt, Space.World);
                dt += tdt;
                yield return null;
            }
            // Left here so the next rotate or stop node fades from this speed.
            fCurSpeed = targetspeed;
            while (dt < t * fSpeedRate)
            {
                tdt = Time.deltaTime;
                transform.Rotate(Vector3.back, fCurSpeed * tdt, Space.World);
                dt += tdt;
                yield return null;
            }

            cb(idx);
        }
        /// <summary>
        /// A target speed of 0 slows the turn to a halt over the fade, then holds still for the
        /// rest of the duration.
        /// </summary>
        void DoStop(LanNode node, System.Action<int> cb)
        {
            float t = node.fMin;
            if (node.lanCmd == LanCommand.Stop && node.fMin < node.fMax)
            {
                t = Random.Range(node.fMin, node.fMax);
            }
            StartCoroutine(DoRotate(node.nIdx, t, 0, (int idx) =>
            {
                RunNextNodeCb(idx + 1);
            }));
        }
        void DoFore(LanNode node, System.Action<int> cb)
        {
            StartCoroutine(FaceToFore(node.nIdx, node.fMin, (int idx) =>
            {
                RunNextNodeCb(idx + 1);
            }));
        }
        /// <summary>
        /// Eases the rotation back to quaternionStart over t * fSpeedRate seconds. fCurSpeed is not
        /// changed, so a following rotation fades from the speed before this node.
        /// </summary>
        IEnumerator FaceToFore(int idx, float t, System.Action<int> cb)
        {
            float dt = 0;
            Quaternion fq = transform.rotation;
            t *= fSpeedRate;
            while (dt < t)
            {
                transform.rotation = Quaternion.Lerp(fq, quaternionStart, dt / t);
                dt += Time.deltaTime;
                yield return null;
            }

            cb(idx);
        }
        void DoSwing(LanNode node, System.Action<int> cb)
        {
            StartCoroutine(GoSwing(node.nIdx, node.fMin, node.fSpeed, (int idx) =>
            {
                RunNextNodeCb(idx + 1);
            }));
        }
        /// <summary>
        /// Turns one way for t, back for 2t, then forward for t (all scaled by fSpeedRate), so the
        /// net angle is zero: t 0.5 at speed 60 swings 30 degrees, back 60, forward 30.
        /// </summary>
        IEnumerator GoSwing(int idx, float t, float speed, System.Action<int> cb)
        {
            t *= fSpeedRate;
            speed /= fSpeedRate;
            float dt = 0;
            fCurSpeed = speed;

            float tt = t;
            while (dt < tt)
            {
                transform.Rotate(Vector3.back, fCurSpeed * Time.deltaTime);
                dt += Time.deltaTime;
                yield return null;
            }

            tt = t * 2;
            fCurSpeed = -speed;
            dt = 0;
            while (dt < tt)
            {
                transform.Rotate(Vector3.back, fCurSpeed * Time.deltaTime);
                dt += Time.deltaTime;
                yield return null;
            }

            tt = t;
            dt = 0;
            fCurSpeed = speed;
            while (dt < tt)
            {
                transform.Rotate(Vector3.back, fCurSpeed * Time.deltaTime);
                dt += Time.deltaTime;
                yield return null;
            }

            cb(idx);
        }

        /// <summary>
        /// Jumps to nJump with no delay, so r,0 restarts from the first node and loops the script.
        /// </summary>
        void DoReturn(LanNode node, System.Action<int> cb)
        {
            RunNextNodeCb(node.nJump);
        }

        public void RotateStop()
        {
            fSpeedRate = 1;
            StopAllCoroutines();
        }
        /// <summary>
        /// Restarts the script from node 0 so the new rate applies at once, but only while the
        /// transform's grandparent is active. The transform must have a grandparent.
        /// </summary>
        public void SetSpeedRate(float sr)
        {
            fSpeedRate = sr;
            if (transform.parent.parent.gameObject.activeSelf)
            {
                ReRunLan();
            }
        }
        public void ResetSpeedRate()
        {
            fSpeedRate = 1;
            if (transform.parent.parent.gameObject.activeSelf)
            {
                ReRunLan();
            }
        }
    }
}
