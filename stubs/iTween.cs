// Stand-in for the iTween tweening plugin (not the real plugin): each tween is an iTween component
// on its object that eases one value over time and sends its oncomplete message when it ends. A new
// tween of the same kind on the same object replaces the one running.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInCubic, easeInOutCubic, easeInOutQuad, easeOutBounce, easeOutElastic, easeInElastic, easeOutSine, easeOutExpo }

    string kind;
    Hashtable args;
    float delay, time, elapsed;
    EaseType ease;
    bool islocal, running;
    Vector3 from, to, shakeStart;
    float fromValue, toValue;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, "rotate", args); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args); }
    public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, "shake", args); }

    /// <summary>Moves part of the way toward the position at each call: deltaTime over time.</summary>
    public static void MoveUpdate(GameObject target, Hashtable args)
    {
        bool local = args.ContainsKey("islocal") && (bool)args["islocal"];
        Transform t = target.transform;
        Vector3 goal = Goal(local ? t.localPosition : t.position, args, "position");
        float f = Mathf.Clamp01(Time.deltaTime / Number(args, "time", 0.05f));
        if (local) t.localPosition = Vector3.Lerp(t.localPosition, goal, f);
        else t.position = Vector3.Lerp(t.position, goal, f);
    }

    static void Launch(GameObject target, string kind, Hashtable args)
    {
        foreach (iTween old in target.GetComponents<iTween>().Where(i => i.kind == kind)) DestroyImmediate(old);
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.delay = Number(args, "delay", 0);
        tween.time = Number(args, "time", 1);
        // Real iTween also accepts the ease as a string naming an EaseType. Here only an EaseType
        // value is read, and a string fails the cast.
        tween.ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
        tween.islocal = args.ContainsKey("islocal") && (bool)args["islocal"];
    }

    static float Number(Hashtable args, string key, float fallback)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key], System.Globalization.CultureInfo.InvariantCulture) : fallback;
    }

    static Vector3 Goal(Vector3 current, Hashtable args, string key)
    {
        if (args.ContainsKey(key)) return args[key] is Transform ? ((Transform)args[key]).position : (Vector3)args[key];
        return new Vector3(Number(args, "x", current.x), Number(args, "y", current.y), Number(args, "z", current.z));
    }

    /// <summary>The values are taken when the delay has passed, as iTween does.</summary>
    void Begin()
    {
        running = true;
        Transform t = transform;
        switch (kind)
        {
            case "move": from = islocal ? t.localPosition : t.position; to = Goal(from, args, "position"); break;
            case "rotate":
                from = islocal ? t.localEulerAngles : t.eulerAngles;
                to = Goal(from, args, "rotation");
                for (int i = 0; i < 3; i++) to[i] = from[i] + Mathf.DeltaAngle(from[i], to[i]);
                break;
            case "scale": from = t.localScale; to = Goal(from, args, "scale"); break;
            case "shake": shakeStart = islocal ? t.localPosition : t.position; to = (Vector3)args["amount"]; break;
            case "value": fromValue = Number(args, "from", 0); toValue = Number(args, "to", 0); break;
        }
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        if (!running) Begin();
        float p = time <= 0 ? 1 : Mathf.Clamp01((elapsed - delay) / time);
        Apply(p);
        // Options such as looptype and ignoretimescale are not read here. Every tween runs once on
        // scaled time and then ends, unlike real iTween's loop and ping-pong modes.
        if (p < 1) return;
        DestroyImmediate(this);
        // Real iTween can aim oncomplete at an oncompletetarget with oncompleteparams. This stub
        // reads neither and sends the message, with no argument, to its own object.
        if (args.ContainsKey("oncomplete")) gameObject.SendMessage((string)args["oncomplete"], SendMessageOptions.DontRequireReceiver);
    }

    void Apply(float p)
    {
        Transform t = transform;
        float e = Ease(ease, p);
        switch (kind)
        {
            case "move": if (islocal) t.localPosition = Vector3.LerpUnclamped(from, to, e); else t.position = Vector3.LerpUnclamped(from, to, e); break;
            case "rotate": if (islocal) t.localEulerAngles = Vector3.LerpUnclamped(from, to, e); else t.eulerAngles = Vector3.LerpUnclamped(from, to, e); break;
            case "scale": t.localScale = Vector3.LerpUnclamped(from, to, e); break;
            case "shake":
                Vector3 offset = p >= 1 ? Vector3.zero : Vector3.Scale(to, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f))) * (1 - p);
                if (islocal) t.localPosition = shakeStart + offset; else t.position = shakeStart + offset;
                break;
            case "value":
                float v = fromValue + (toValue - fromValue) * e;
                // An onupdatetarget is likewise ignored here: the value goes to this object only.
                if (args.ContainsKey("onupdate")) gameObject.SendMessage((string)args["onupdate"], v, SendMessageOptions.DontRequireReceiver);
                break;
        }
    }

    /// <summary>The usual easing curves, from 0 at p = 0 to 1 at p = 1.</summary>
    public static float Ease(EaseType type, float p)
    {
        switch (type)
        {
            case EaseType.easeInCubic: return p * p * p;
            case EaseType.easeInOutCubic: return p < 0.5f ? 4 * p * p * p : 1 - Mathf.Pow(-2 * p + 2, 3) / 2;
            case EaseType.easeInOutQuad: return p < 0.5f ? 2 * p * p : 1 - Mathf.Pow(-2 * p + 2, 2) / 2;
            case EaseType.easeOutSine: return Mathf.Sin(p * Mathf.PI / 2);
            case EaseType.easeOutExpo: return p >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * p);
            case EaseType.easeOutElastic: return p <= 0 || p >= 1 ? p : Mathf.Pow(2, -10 * p) * Mathf.Sin((p * 10 - 0.75f) * 2 * Mathf.PI / 3) + 1;
            case EaseType.easeInElastic: return p <= 0 || p >= 1 ? p : -Mathf.Pow(2, 10 * p - 10) * Mathf.Sin((p * 10 - 10.75f) * 2 * Mathf.PI / 3);
            case EaseType.easeOutBounce:
                if (p < 1 / 2.75f) return 7.5625f * p * p;
                if (p < 2 / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
                if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
                p -= 2.625f / 2.75f; return 7.5625f * p * p + 0.984375f;
            default: return p;
        }
    }
}
