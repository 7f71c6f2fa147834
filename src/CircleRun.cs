/*
 * Turns this object by a small script. RunLan resets the rotation, splits the script on ';' and
 * parses each part: motion and wait parts become nodes, and placement parts act at once through
 * the knife and hinder callbacks. Each node's handler starts a coroutine that calls RunNextNodeCb
 * with the next index when it ends, and Return nodes jump to any index, so scripts can loop.
 * fCurSpeed carries the signed speed between nodes, and StopAllCoroutines in RunLan or RotateStop
 * ends the chain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CircleRun : MonoBehaviour
{
    List<LanNode> lstLanNodes;

    /// <summary>
    /// Seconds DoRotate spends easing to a new speed; this time counts toward the node's duration.
    /// </summary>
    public float fFadeTime = .8f;

    /// <summary>
    /// Signed degrees per second of the last turn; a positive value turns clockwise about -Z, a
    /// negative one anticlockwise.
    /// </summary>
    float fCurSpeed;
    /// <summary>
    /// The Const variants use a fixed duration fMin, where the plain ones draw a duration between
    /// fMin and fMax; ForeConst turns back to the start rotation.
    /// </summary>
    public enum LanCommand
    {
        UnKnow,
        ClockWise,
        ClockWiseConst,
        AntiClockWise,
        AntiClockWiseConst,
        Stop,
        StopConst,
        ForeConst,
        Swing,
        Return
    }

    Dictionary<LanCommand, System.Action<LanNode, System.Action<int>>> DoFunc;

    System.Action<int, bool> aSetKnife;
    System.Action<int, int, bool> aSetHinder;

    Quaternion quaternionStart;
    private void Awake()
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

    public void RunLan(float drate, string lan, System.Action<int, bool> setKnife, System.Action<int, int, bool> setHinder)
    {
        // Reset the rotation and stop the old chain before loading, so its coroutine cannot keep
        // turning or continue into the new node list.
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

        // Example "+,2,4,90;*c,1;r,0": a clockwise turn at 90×drate for 2 to 4 s, a fixed 1 s
        // stop, then a jump back to node 0, looping.
        string[] arNode = lan.Split(';');
        for (int i = 0; i < arNode.Length; i++)
        {
            // The index is the node's place in lstLanNodes, not in the script: placement parts
            // return null and take no index, so Return targets count nodes only.
            LanNode nNode = CreateLanNode(lstLanNodes.Count, drate, arNode[i]);
            if (nNode != null)
            {
                lstLanNodes.Add(nNode);
            }
        }
        // The script needs at least one node. Seeding fCurSpeed with the first node's signed speed
        // makes the first turn start at full speed instead of easing in from the previous script's
        // speed.
        if (lstLanNodes[0].lanCmd == LanCommand.AntiClockWise || lstLanNodes[0].lanCmd == LanCommand.AntiClockWiseConst)
        {
            fCurSpeed = -lstLanNodes[0].fSpeed;
        }
        else
        {
            fCurSpeed = lstLanNodes[0].fSpeed;
        }
        RunNode(lstLanNodes[0]);
    }

    void RunNode(LanNode node)
    {
        if (gameObject.activeSelf && DoFunc != null && DoFunc.ContainsKey(node.lanCmd))
        {
            DoFunc[node.lanCmd](node, RunNextNodeCb);
        }
    }
    /// <summary>
    /// An index past the end ends the script, leaving the object at its last rotation.
    /// </summary>
    void RunNextNodeCb(int idx)
    {
        if (idx < lstLanNodes.Count)
        {
            RunNode(lstLanNodes[idx]);
        }
    }

    /// <summary>
    /// Chooses by field count, then by the first field. Turn, wait, swing, face and jump parts
    /// return nodes; placement and HP parts call out during parsing and return null, as do
    /// unrecognised tags.
    /// </summary>
    LanNode CreateLanNode(int idx, float drate, string node)
    {
        string[] nd = node.Split(',');
        if (nd.Length == 4)
        {
            LanCommand lancmd = LanCommand.UnKnow;

            switch (nd[0])
            {
                case "+":
                    lancmd = LanCommand.ClockWise;
                    break;
                case "-":
                    lancmd = LanCommand.AntiClockWise;
                    break;
                // h,type,min,max places a random count of that hinder type, from min up to max-1,
                // because int Random.Range excludes max, or exactly min when min >= max; h,1,2,5
                // places 2, 3 or 4.
                case "h":
                    int hinder = int.Parse(nd[1]);
                    int hmin = int.Parse(nd[2]);
                    int hmax = int.Parse(nd[3]);
                    int hn = hmin;
                    if (hmin < hmax)
                    {
                        hn = Random.Range(hmin, hmax);
                    }
                    if (aSetHinder != null)
                    {
                        aSetHinder(hinder, hn, true);
                    }
                    break;
                // H uses the same draw, but rand false makes the drawn value a slot index, so one
                // hinder goes to that slot if it is still free.
                case "H":
                    int hlid = int.Parse(nd[1]);
                    int hlmin = int.Parse(nd[2]);
                    int hlmax = int.Parse(nd[3]);
                    int hln = hlmin;
                    if (hlmin < hlmax)
                    {
                        hln = Random.Range(hlmin, hlmax);
                    }
                    if (aSetHinder != null)
                    {
                        aSetHinder(hlid, hln, false);
                    }
                    break;
                default:
                    lancmd = LanCommand.UnKnow;
                    break;
            }
            // Only + and - get here: fMin to fMax is the duration range, and the speed is the
            // fourth field times drate.
            if (lancmd != LanCommand.UnKnow)
            {
                return new LanNode()
                {
                    lanCmd = lancmd,
                    nIdx = idx,
                    fMin = float.Parse(nd[1]),
                    fMax = float.Parse(nd[2]),
                    fSpeed = float.Parse(nd[3]) * drate
                };
            }
        }
        else if (nd.Length == 3)
        {
            if (nd[0] == "*")//*,min,max 随机等待
            {
                return new LanNode()
                {
                    lanCmd = LanCommand.Stop,
                    nIdx = idx,
                    fMin = float.Parse(nd[1]),
                    fMax = float.Parse(nd[2])
                };
            }
            else if (nd[0] == "+c")
            {
                return new LanNode()
                {
                    lanCmd = LanCommand.ClockWiseConst,
                    nIdx = idx,
                    fMin = float.Parse(nd[1]),
                    fSpeed = float.Parse(nd[2]) * drate
                };
            }
            else if (nd[0] == "-c")
            {
                return new LanNode()
                {
                    lanCmd = LanCommand.AntiClockWiseConst,
                    nIdx = idx,
                    fMin = float.Parse(nd[1]),
                    fSpeed = float.Parse(nd[2]) * drate
                };
            }
            else if (nd[0] == "s")
            {
                // The swing speed is not multiplied by drate, unlike the turn nodes.
                return new LanNode()
                {
                    lanCmd = LanCommand.Swing,
                    nIdx = idx,
                    fMin = float.Parse(nd[1]),
                    fSpeed = float.Parse(nd[2])
                };
            }
            // Placement parts share this draw; tags that need no draw still parse both fields as
            // integers here.
            int nmin = int.Parse(nd[1]);
            int nmax = int.Parse(nd[2]);
            int n = nmin;
            if (nmin < nmax)//r,min,max
            {
                n = Random.Range(nmin, nmax);
            }
            switch (nd[0])
            {
                // k places n knives at random free slots; K puts one knife at slot n.
                case "k":
                    if (aSetKnife != null)
                    {
                        aSetKnife(n, true);
                    }
                    break;
                case "K":
                    if (aSetKnife != null)
                    {
                        aSetKnife(n, false);
                    }
                    break;
                case "hc":
                    if (aSetHinder != null)
                    {
                        aSetHinder(int.Parse(nd[1]), int.Parse(nd[2]), true);
                    }
                    break;
                case "Hc":
                    if (aSetHinder != null)
                    {
                        aSetHinder(int.Parse(nd[1]), int.Parse(nd[2]), false);
                    }
                    break;
                case "c":
                    GameManager.Inst.SetCircleHP(n);
                    break;
                default:
                    break;
            }
        }
        else if (nd.Length == 2)
        {
            switch (nd[0])
            {
                // r,idx jumps to node idx; a backward jump repeats the script.
                case "r":
                    return new LanNode()
                    {
                        lanCmd = LanCommand.Return,
                        nIdx = idx,
                        nJump = int.Parse(nd[1])
                    };
                case "Fc":
                    return new LanNode()
                    {
                        lanCmd = LanCommand.ForeConst,
                        nIdx = idx,
                        fMin = float.Parse(nd[1])
                    };
                case "*c"://*c,nTime 固定等待
                    return new LanNode()
                    {
                        lanCmd = LanCommand.StopConst,
                        nIdx = idx,
                        fMin = float.Parse(nd[1])
                    };
                // kc, Kc and cc are the fixed-value forms of k, K and c.
                case "kc":
                    if (aSetKnife != null)
                    {
                        aSetKnife(int.Parse(nd[1]), true);
                    }
                    break;
                case "Kc":
                    if (aSetKnife != null)
                    {
                        aSetKnife(int.Parse(nd[1]), false);
                    }
                    break;
                case "cc":
                    GameManager.Inst.SetCircleHP(int.Parse(nd[1]));
                    break;
                default:
                    break;
            }
        }
        return null;
    }

    private void DoUnKnow(LanNode node, System.Action<int> cb)
    {
        cb(node.nIdx + 1);
    }

    /// <summary>
    /// The duration is fMin, or for plain ClockWise with fMin &lt; fMax a random float between the
    /// two; the chain then continues at idx+1.
    /// </summary>
    private void DoClockWise(LanNode node, System.Action<int> cb)
    {
        float f = node.fMin;
        if (node.lanCmd == LanCommand.ClockWise && node.fMin < node.fMax)
        {
            f = Random.Range(node.fMin, node.fMax);
        }
        StartCoroutine(DoRotate(node.nIdx, f, node.fSpeed, (idx) => { RunNextNodeCb(idx + 1); }));
    }
    private void DoAntiClockWise(LanNode node, System.Action<int> cb)
    {
        float f = node.fMin;
        if (node.lanCmd == LanCommand.AntiClockWise && node.fMin < node.fMax)
        {
            f = Random.Range(node.fMin, node.fMax);
        }
        StartCoroutine(DoRotate(node.nIdx, f, -node.fSpeed, (idx) => { RunNextNodeCb(idx + 1); }));
    }
    /// <summary>
    /// Eases linearly from fCurSpeed to speed over fFadeTime, then holds speed until total time
    /// reaches t, so t includes the fade. From 0 to 90 with fFadeTime 0.8 and t 2: a 0.8 s ramp,
    /// then about 1.2 s at 90°/s. A t shorter than fFadeTime still gets the full ramp.
    /// </summary>
    IEnumerator DoRotate(int idx, float t, float speed, System.Action<int> cb)
    {
        float dt = 0f;
        float fs = fCurSpeed;
        float tdt = 0;
        while (dt < fFadeTime)
        {
            fs = Mathf.Lerp(fCurSpeed, speed, dt / fFadeTime);
            tdt = Time.deltaTime;
            transform.Rotate(Vector3.back, fs * tdt, Space.World);
            dt += tdt;
            yield return null;
        }
        fCurSpeed = speed;

        while (dt < t)
        {
            tdt = Time.deltaTime;
            transform.Rotate(Vector3.back, fCurSpeed * tdt, Space.World);
            dt += tdt;
            yield return null;
        }
        cb(idx);
    }

    /// <summary>
    /// A stop is a DoRotate to speed 0, so it first slows down from the current speed.
    /// </summary>
    private void DoStop(LanNode node, System.Action<int> cb)
    {
        float f = node.fMin;
        if (node.lanCmd == LanCommand.Stop && node.fMin < node.fMax)
        {
            f = Random.Range(node.fMin, node.fMax);
        }
        StartCoroutine(DoRotate(node.nIdx, f, 0, (idx) => { RunNextNodeCb(idx + 1); }));
    }

    private void DoFore(LanNode node, System.Action<int> cb)
    {
        StartCoroutine(FaceToFore(node.nIdx, node.fMin, (idx) => { RunNextNodeCb(idx + 1); }));
    }

    /// <summary>
    /// Interpolates from the current rotation to quaternionStart over t seconds, and t 0 finishes
    /// at once; fCurSpeed is untouched, so the next turn eases from the earlier speed.
    /// </summary>
    IEnumerator FaceToFore(int idx, float t, System.Action<int> cb)
    {
        float dt = 0;
        Quaternion fq = transform.rotation;
        while (dt < t)
        {
            transform.rotation = Quaternion.Lerp(fq, quaternionStart, dt / t);
            dt += Time.deltaTime;
            yield return null;
        }
        cb(idx);
    }

    private void DoSwing(LanNode node, System.Action<int> cb)
    {
        StartCoroutine(GoSwing(node.nIdx, node.fMin, node.fSpeed, (idx) => { RunNextNodeCb(idx + 1); }));
    }

    /// <summary>
    /// Turns at speed for t, at -speed for 2t, then at speed for t again, 4t in all, ending close
    /// to where it began; s,0.5,60 swings 30° one way, 60° back, then 30° again. fCurSpeed is set
    /// directly with no easing and left at speed.
    /// </summary>
    IEnumerator GoSwing(int idx, float t, float speed, System.Action<int> cb)
    {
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

    private void DoReturn(LanNode node, System.Action<int> cb)
    {
        RunNextNodeCb(node.nJump);
    }

    public void RotateStop()
    {
        StopAllCoroutines();
    }

    private class LanNode
    {
        public int nIdx;
        public LanCommand lanCmd;
        public int nJump;
        public float fMin;
        public float fMax;
        public float fSpeed;
    }
}
