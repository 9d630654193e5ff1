// Stand-in for the iTween tweening library: real tweens over time on the target object (move, scale, rotate,
// punch, shake, fade of a GUITexture or tk2d colours) with time, delay, easing and oncomplete.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeInCirc, easeOutCirc, easeInOutQuart, easeOutBounce }

    string kind;
    Vector3 from, to, amount;
    bool fromGiven, isLocal;
    float time = 1, delay, elapsed, fadeFrom;
    string ease = "easeOutExpo";
    string onComplete;
    GameObject onCompleteTarget;
    object onCompleteParams;
    bool running, finished;
    Hashtable args;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args, false); }
    public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, "move", args, true); }
    public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args, false); }
    public static void ScaleFrom(GameObject target, Vector3 scale, float time) { ScaleFrom(target, Hash("scale", scale, "time", time)); }
    public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, "scale", args, true); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, "rotate", args, false); }
    public static void PunchScale(GameObject target, Vector3 amount, float time) { Launch(target, "punchscale", Hash("amount", amount, "time", time), false); }
    public static void PunchRotation(GameObject target, Vector3 amount, float time) { Launch(target, "punchrotation", Hash("amount", amount, "time", time), false); }
    public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, "shake", args, false); }
    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, "fade", args, false); }

    /// <summary>Ends every tween on the object where it stands.</summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween t in target.GetComponents<iTween>())
        {
            t.finished = true;
            Destroy(t);
        }
    }

    static void Launch(GameObject target, string kind, Hashtable args, bool reverse)
    {
        // A new tween of a kind replaces the one of that kind already running, as in iTween.
        foreach (iTween old in target.GetComponents<iTween>())
            if (old.kind == kind && !old.finished) { old.finished = true; Destroy(old); }
        iTween t = target.AddComponent<iTween>();
        t.kind = kind;
        t.args = (Hashtable)args.Clone();
        // Only islocal, time, delay, easetype, amount and the oncomplete keys are read here;
        // iTween arguments such as looptype, speed, onstart and onupdate are ignored, so a looping
        // tween runs once.
        t.isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
        if (args.ContainsKey("time")) t.time = Convert.ToSingle(args["time"]);
        if (args.ContainsKey("delay")) t.delay = Convert.ToSingle(args["delay"]);
        if (args.ContainsKey("easetype")) t.ease = args["easetype"].ToString();
        if (args.ContainsKey("amount")) t.amount = (Vector3)args["amount"];
        t.onComplete = args["oncomplete"] as string;
        t.onCompleteTarget = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : target;
        t.onCompleteParams = args["oncompleteparams"];
        if (reverse)
        {
            // From: jump to the given value now and tween back to where the object was.
            t.to = t.Current();
            t.from = t.Target(t.to);
            t.fromGiven = true;
            t.Apply(t.from);
        }
    }

    Vector3 Current()
    {
        switch (kind)
        {
            case "move": case "shake": return isLocal ? transform.localPosition : transform.position;
            case "scale": case "punchscale": return transform.localScale;
            case "rotate": case "punchrotation": return (isLocal ? transform.localRotation : transform.rotation).eulerAngles;
            default: return new Vector3(Alpha(), 0, 0);
        }
    }

    Vector3 Target(Vector3 current)
    {
        string key = kind == "move" ? "position" : kind == "scale" ? "scale" : kind == "rotate" ? "rotation" : "alpha";
        if (kind == "fade") return new Vector3(Convert.ToSingle(args["alpha"]), 0, 0);
        // A Transform passed as position, scale or rotation fails this cast, though iTween accepts
        // a Transform for these arguments.
        Vector3 v = args.ContainsKey(key) ? (Vector3)args[key] : current;
        if (args.ContainsKey("x")) v.x = Convert.ToSingle(args["x"]);
        if (args.ContainsKey("y")) v.y = Convert.ToSingle(args["y"]);
        if (args.ContainsKey("z")) v.z = Convert.ToSingle(args["z"]);
        return v;
    }

    void Apply(Vector3 v)
    {
        switch (kind)
        {
            case "move": case "shake":
                if (isLocal) transform.localPosition = v; else transform.position = v;
                break;
            case "scale": case "punchscale":
                transform.localScale = v;
                break;
            case "rotate": case "punchrotation":
                Quaternion q = Quaternion.Euler(v);
                if (isLocal || kind == "punchrotation") transform.localRotation = q; else transform.rotation = q;
                break;
            default:
                SetAlpha(v.x);
                break;
        }
    }

    float Alpha()
    {
        GUITexture tex = GetComponent<GUITexture>();
        if (tex != null) return tex.color.a;
        tk2dBaseSprite sprite = GetComponentInChildren<tk2dBaseSprite>();
        return sprite != null ? sprite.color.a : 1;
    }

    void SetAlpha(float a)
    {
        GUITexture tex = GetComponent<GUITexture>();
        if (tex != null) tex.color = new Color(tex.color.r, tex.color.g, tex.color.b, a);
        foreach (tk2dBaseSprite s in GetComponentsInChildren<tk2dBaseSprite>()) s.color = new Color(s.color.r, s.color.g, s.color.b, a);
        foreach (tk2dTextMesh m in GetComponentsInChildren<tk2dTextMesh>()) m.color = new Color(m.color.r, m.color.g, m.color.b, a);
    }

    void Update()
    {
        if (finished) return;
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        if (!running)
        {
            running = true;
            if (!fromGiven)
            {
                from = Current();
                to = kind.StartsWith("punch") || kind == "shake" ? from : Target(from);
            }
        }
        float p = time <= 0 ? 1 : Mathf.Clamp01((elapsed - delay) / time);
        Vector3 v;
        if (kind.StartsWith("punch"))
            v = from + amount * ((float)Math.Sin(p * Math.PI * 6) * (1 - p));
        else if (kind == "shake")
            v = p >= 1 ? from : from + Vector3.Scale(amount, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f))) * (1 - p);
        else
        {
            float e = Ease(ease, p);
            v = from + (to - from) * e;
        }
        Apply(v);
        if (p < 1) return;
        finished = true;
        Destroy(this);
        if (onComplete != null && onCompleteTarget) onCompleteTarget.SendMessage(onComplete, onCompleteParams);
    }

    static float Ease(string type, float t)
    {
        switch (type)
        {
            case "easeInCubic": return t * t * t;
            case "easeInCirc": return 1 - Mathf.Sqrt(1 - t * t);
            case "easeOutCirc": return Mathf.Sqrt(1 - (t - 1) * (t - 1));
            case "easeInOutQuart": return t < 0.5f ? 8 * t * t * t * t : 1 - 8 * (t - 1) * (t - 1) * (t - 1) * (t - 1);
            case "easeOutBounce":
                if (t < 1 / 2.75f) return 7.5625f * t * t;
                if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
            default: return t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
        }
    }
}
