// Stand-in for the iTween plug-in: MoveTo, ScaleTo, RotateTo and ValueTo really tween over
// (scaled) time with their ease, then call oncomplete (and onupdate each frame) on their target
// by name. A tween is a component on the object it moves, as in the plug-in.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs each tween as a component on the object it moves: Launch reads the Hashtable and ends an
/// earlier move, scale or rotate tween of the same kind, Begin fixes start and end values once the
/// delay has passed, and Update eases between them on scaled time, then removes itself and sends
/// oncomplete.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
        easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce,
        easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic,
        easeInOutElastic, punch
    }

    enum Kind { Move, Scale, Rotate, Value }

    Kind kind;
    Hashtable args;
    EaseType ease = EaseType.easeOutExpo;
    float delay, duration = 1f, elapsed;
    bool begun, local;
    Vector3 from, to;
    object valueFrom, valueTo;

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, Kind.Move, args);
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, Kind.Scale, args);
    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, Kind.Rotate, args);
    public static void ValueTo(GameObject target, Hashtable args) => Launch(target, Kind.Value, args);

    /// <summary>Stops every tween on the object.</summary>
    public static void Stop(GameObject target)
    {
        foreach (var t in target.GetComponents<iTween>()) { t.enabled = false; Destroy(t); }
    }

    static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        foreach (var t in target.GetComponents<iTween>())
            if (t.kind == kind && kind != Kind.Value) { t.enabled = false; Destroy(t); }
        var tw = target.AddComponent<iTween>();
        tw.kind = kind;
        tw.args = args;
        if (args["easetype"] is EaseType e) tw.ease = e;
        else if (args["easetype"] is string es && Enum.TryParse(es, out EaseType pe)) tw.ease = pe;
        tw.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        // Keys such as looptype, onstart and ignoretimescale, which iTween honours, are never read
        // in this stub.
        tw.local = args.ContainsKey("islocal") && (bool)args["islocal"];
        if (args.ContainsKey("time")) tw.duration = Convert.ToSingle(args["time"]);
        if (tw.delay <= 0f) tw.Begin();
    }

    void Begin()
    {
        begun = true;
        var t = transform;
        switch (kind)
        {
            case Kind.Move:
                from = local ? t.localPosition : t.position;
                to = Target(from, "position");
                break;
            case Kind.Scale:
                from = t.localScale;
                to = Target(from, "scale");
                break;
            case Kind.Rotate:
                from = local ? t.localEulerAngles : t.eulerAngles;
                to = Target(from, "rotation");
                for (int i = 0; i < 3; i++) { float d = Mathf.Repeat(Get(to, i) - Get(from, i) + 180f, 360f) - 180f; to = Set(to, i, Get(from, i) + d); }
                break;
            case Kind.Value:
                valueFrom = args["from"];
                valueTo = args["to"];
                break;
        }
        if (args.ContainsKey("speed") && !args.ContainsKey("time"))
        {
            float speed = Convert.ToSingle(args["speed"]);
            duration = speed > 0 ? Vector3.Distance(from, to) / speed : 0f;
        }
    }

    Vector3 Target(Vector3 start, string key)
    {
        Vector3 v = start;
        if (args[key] is Vector3 p) v = p;
        else if (args[key] is Transform tr) v = key == "position" ? tr.position : key == "scale" ? tr.localScale : tr.eulerAngles;
        if (args.ContainsKey("x")) v.x = Convert.ToSingle(args["x"]);
        if (args.ContainsKey("y")) v.y = Convert.ToSingle(args["y"]);
        if (args.ContainsKey("z")) v.z = Convert.ToSingle(args["z"]);
        return v;
    }

    static float Get(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
    static Vector3 Set(Vector3 v, int i, float f) { if (i == 0) v.x = f; else if (i == 1) v.y = f; else v.z = f; return v; }

    void Update()
    {
        if (!begun)
        {
            delay -= Time.deltaTime;
            if (delay > 0f) return;
            Begin();
        }
        elapsed += Time.deltaTime;
        float p = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
        Apply(Ease(ease, p));
        if (p >= 1f)
        {
            enabled = false;
            Destroy(this);
            Callback("oncomplete", args["oncompleteparams"]);
        }
    }

    void Apply(float e)
    {
        var t = transform;
        Vector3 v = from + (to - from) * e;
        switch (kind)
        {
            case Kind.Move: if (local) t.localPosition = v; else t.position = v; break;
            case Kind.Scale: t.localScale = v; break;
            case Kind.Rotate: if (local) t.localEulerAngles = v; else t.eulerAngles = v; break;
            case Kind.Value:
                object cur = valueFrom;
                // Only Color, Vector3 and numbers are interpolated here; iTween's ValueTo also
                // takes Vector2 and Rect.
                if (valueFrom is Color c0 && valueTo is Color c1) cur = new Color(c0.r + (c1.r - c0.r) * e, c0.g + (c1.g - c0.g) * e, c0.b + (c1.b - c0.b) * e, c0.a + (c1.a - c0.a) * e);
                else if (valueFrom is Vector3 v0 && valueTo is Vector3 v1) cur = v0 + (v1 - v0) * e;
                else if (valueFrom != null && valueTo != null) { float f0 = Convert.ToSingle(valueFrom), f1 = Convert.ToSingle(valueTo); cur = f0 + (f1 - f0) * e; }
                Callback("onupdate", cur);
                break;
        }
    }

    void Callback(string key, object value)
    {
        if (!(args[key] is string method)) return;
        var target = args[key + "target"] as GameObject ?? gameObject;
        if (target != null) target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
    }

    static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.linear: return t;
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return -t * (t - 2f);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: { float u = t - 1f; return u * u * u + 1f; }
            case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
            case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
            case EaseType.easeOutElastic:
                return t <= 0f ? 0f : t >= 1f ? 1f : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - 0.075f) * (2f * Mathf.PI) / 0.3f) + 1f;
            case EaseType.easeOutBack: { float s = 1.70158f, u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
            case EaseType.easeInBack: { float s = 1.70158f; return t * t * ((s + 1f) * t - s); }
            // Ease types without a case, such as spring, the bounce ones and punch, fall back to
            // in-out quadratic in this stub, unlike iTween, which gives each its own curve.
            default: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
        }
    }
}
