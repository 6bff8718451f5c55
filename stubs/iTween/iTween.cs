// Stand-in for the iTween tweening plug-in: each call adds an iTween component to the target,
// whose Update moves the tween over the frame loop's time (after its delay) with the chosen easing
// and loop, and calls onstart/onupdate/oncomplete, either as delegates or as messages sent to
// the target (or to the ...target object the caller names).
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class iTween : MonoBehaviour
{
    // Same names and order as Easing.EaseType, whose functions do the work.
    public enum EaseType
    {
        linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
        easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc, easeInBounce, easeOutBounce, easeInOutBounce,
        easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic,
    }

    public enum LoopType { none, loop, pingPong }

    enum Kind { Value, MoveTo, MoveBy, MoveAdd, ScaleTo, ScaleBy, RotateTo, RotateBy, RotateAdd, Color, PunchScale, PunchPosition }

    Hashtable args;
    Kind kind;
    float time, delay, elapsed;
    bool started, reverse, done;
    LoopType loop;
    Easing.EasingFunction ease;
    Func<float, object> apply;   // sets the tweened property at an eased ratio and returns the value

    public static Hashtable Hash(params object[] args)
    {
        // An odd final argument is dropped here without notice, unlike iTween, whose Hash logs an
        // error and returns null.
        Hashtable hash = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    public static void Init(GameObject target) { MoveBy(target, Vector3.zero, 0f); }

    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveTo); }
    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveBy); }
    public static void MoveBy(GameObject target, Vector3 amount, float time) { MoveBy(target, Hash("amount", amount, "time", time)); }
    public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveAdd); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.ScaleTo); }
    public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
    public static void ScaleBy(GameObject target, Hashtable args) { Launch(target, args, Kind.ScaleBy); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateTo); }
    public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateBy); }
    public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateAdd); }
    public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Color); }
    public static void ColorTo(GameObject target, Color color, float time) { ColorTo(target, Hash("color", color, "time", time)); }
    public static void PunchScale(GameObject target, Hashtable args) { Launch(target, args, Kind.PunchScale); }
    public static void PunchScale(GameObject target, Vector3 amount, float time) { PunchScale(target, Hash("amount", amount, "time", time)); }
    public static void PunchPosition(GameObject target, Hashtable args) { Launch(target, args, Kind.PunchPosition); }

    static GameObject cameraFade;

    // The full-screen fade is a renderer's work: here it is a tween of the fade amount that draws nothing.
    public static GameObject CameraFadeAdd(Texture2D texture)
    {
        if (cameraFade == null) cameraFade = new GameObject("iTween Camera Fade");
        return cameraFade;
    }

    public static void CameraFadeFrom(float amount, float time) { CameraFade(amount, 0f, time); }
    public static void CameraFadeTo(float amount, float time) { CameraFade(0f, amount, time); }

    static void CameraFade(float from, float to, float time)
    {
        if (cameraFade != null) ValueTo(cameraFade, Hash("from", from, "to", to, "time", time, "easetype", EaseType.linear));
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>()) tween.Dispose();
    }

    public static void StopByName(GameObject target, string name)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            if (tween.args["name"] as string == name) tween.Dispose();
        }
    }

    // Runs every tween on the target to its end at once, with its callbacks.
    public static void Complete(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            if (tween.done) continue;
            if (!tween.started) tween.Begin();
            tween.Step(1f);
            tween.Dispose();
            tween.Call("oncomplete", null);
        }
    }

    // A Catmull-Rom curve through every node, with each end extended by its own last step.
    public static Vector3 PointOnPath(Vector3[] path, float percent)
    {
        int n = path.Length;
        if (n < 2) return path[0];
        Vector3[] p = new Vector3[n + 2];
        Array.Copy(path, 0, p, 1, n);
        p[0] = path[0] + (path[0] - path[1]);
        p[n + 1] = path[n - 1] + (path[n - 1] - path[n - 2]);
        int sections = n - 1;
        int i = Math.Min((int)Math.Floor(percent * sections), sections - 1);
        i = Math.Max(i, 0);
        float u = percent * sections - i;
        Vector3 a = p[i], b = p[i + 1], c = p[i + 2], d = p[i + 3];
        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (c - a) * u + 2f * b);
    }

    static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        if (target == null) return;
        if (kind != Kind.Value)
        {
            // A new tween of the same kind takes over from the one already moving that property.
            foreach (iTween old in target.GetComponents<iTween>())
            {
                if (old.kind == kind && !old.done) old.Dispose();
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
        tween.delay = Number(tween.args["delay"], 0f);
        tween.time = Number(tween.args["time"], 1f);
        tween.loop = Parse(tween.args["looptype"], LoopType.none);
        tween.ease = Easing.GetEasingFunction((Easing.EaseType)Parse(tween.args["easetype"], EaseType.easeOutExpo));
    }

    void Update()
    {
        if (done) return;
        elapsed += Flag("ignoretimescale") ? Time.unscaledDeltaTime : Time.deltaTime;
        if (elapsed < delay) return;
        if (!started)
        {
            Begin();
            Call("onstart", null);
            if (done) return;
        }
        float percent = time > 0f ? Math.Min((elapsed - delay) / time, 1f) : 1f;
        Step(reverse ? 1f - percent : percent);
        if (done || percent < 1f) return;
        if (loop == LoopType.none)
        {
            Dispose();
        }
        else
        {
            elapsed = delay;
            if (loop == LoopType.pingPong) reverse = !reverse;
        }
        Call("oncomplete", null);
    }

    // Sets the property at a ratio of the tween; only a value tween hands its value to onupdate.
    void Step(float percent)
    {
        object value = apply(ease(0f, 1f, percent));
        Call("onupdate", kind == Kind.Value ? value : null);
    }

    void Dispose()
    {
        if (done) return;
        done = true;
        Destroy(this);
    }

    // Takes the start values once the delay has passed, as the property stands then.
    void Begin()
    {
        started = true;
        Transform t = transform;
        bool local = Flag("islocal");
        Vector3 amount = Vec(args["amount"], Vector3.zero);
        switch (kind)
        {
            case Kind.Value:
                apply = ValueCurve(args["from"], args["to"]);
                break;
            case Kind.MoveTo:
                if (args["path"] is Vector3[] path)
                {
                    Speed((path[path.Length - 1] - path[0]).magnitude);
                    apply = r => SetPosition(t, local, PointOnPath(path, r));
                    break;
                }
                Vector3 from = local ? t.localPosition : t.position;
                apply = Lerp(from, Target("position", from), v => SetPosition(t, local, v));
                break;
            case Kind.MoveBy:
            case Kind.MoveAdd:
                Vector3 by = Target("amount", Vector3.zero);
                bool world = kind == Kind.MoveAdd || string.Equals(args["space"] as string, "world", StringComparison.OrdinalIgnoreCase);
                if (!world) by = t.rotation * by;
                apply = Lerp(t.position, t.position + by, v => t.position = v);
                break;
            case Kind.ScaleTo:
                apply = Lerp(t.localScale, Target("scale", t.localScale), v => t.localScale = v);
                break;
            case Kind.ScaleBy:
                Vector3 s = t.localScale;
                Vector3 k = Target("amount", Vector3.one);
                apply = Lerp(s, new Vector3(s.x * k.x, s.y * k.y, s.z * k.z), v => t.localScale = v);
                break;
            case Kind.RotateTo:
                Vector3 e = local ? t.localEulerAngles : t.eulerAngles;
                Vector3 to = Target("rotation", e);
                to = new Vector3(e.x + Turn(e.x, to.x), e.y + Turn(e.y, to.y), e.z + Turn(e.z, to.z));
                apply = Lerp(e, to, v => SetEuler(t, local, v));
                break;
            case Kind.RotateBy:
            case Kind.RotateAdd:
                Vector3 start = t.localEulerAngles;
                Vector3 add = Target("amount", Vector3.zero) * (kind == Kind.RotateBy ? 360f : 1f);
                apply = Lerp(start, start + add, v => t.localEulerAngles = v);
                break;
            case Kind.Color:
                // Only this object's Renderer material takes the colour here, unlike iTween, whose
                // ColorTo also tweens the children unless includechildren is false.
                Material material = GetComponent<Renderer>().material;
                apply = ValueCurve(material.color, ToColor(args["color"], material.color));
                Func<float, object> color = apply;
                apply = r => material.color = (Color)color(r);
                break;
            case Kind.PunchScale:
            case Kind.PunchPosition:
                bool scale = kind == Kind.PunchScale;
                Vector3 rest = scale ? t.localScale : t.localPosition;
                apply = r =>
                {
                    Vector3 v = rest + amount * (MathF.Sin(r * MathF.PI * 6f) * (1f - r));
                    if (scale) t.localScale = v; else t.localPosition = v;
                    return v;
                };
                break;
        }
    }

    Func<float, object> Lerp(Vector3 from, Vector3 to, Action<Vector3> set)
    {
        Speed((to - from).magnitude);
        return r =>
        {
            Vector3 v = from + (to - from) * r;
            set(v);
            return v;
        };
    }

    Func<float, object> ValueCurve(object from, object to)
    {
        if (from is Color cf)
        {
            Color ct = ToColor(to, cf);
            return r => cf + (ct - cf) * r;
        }
        if (from is Vector3 || from is Vector2)
        {
            bool two = from is Vector2;
            Vector3 vf = Vec(from, Vector3.zero), vt = Vec(to, vf);
            Speed((vt - vf).magnitude);
            return r =>
            {
                Vector3 v = vf + (vt - vf) * r;
                return two ? (object)new Vector2(v.x, v.y) : v;
            };
        }
        float f = Number(from, 0f), d = Number(to, f) - f;
        Speed(Math.Abs(d));
        return r => f + d * r;
    }

    // A tween given a speed rather than a time lasts as long as the distance takes at that speed.
    void Speed(float distance)
    {
        if (args["time"] == null && args["speed"] != null) time = distance / Number(args["speed"], 1f);
    }

    // The target vector of a move, scale or rotation: the named key, then any single x/y/z axis over it.
    Vector3 Target(string key, Vector3 current)
    {
        object value = args[key];
        Vector3 v = value is Transform tr ? (key == "rotation" ? tr.eulerAngles : key == "scale" ? tr.localScale : tr.position) : Vec(value, current);
        return new Vector3(Number(args["x"], v.x), Number(args["y"], v.y), Number(args["z"], v.z));
    }

    // The shortest turn from one angle to another, in degrees.
    static float Turn(float from, float to)
    {
        float d = (to - from) % 360f;
        return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
    }

    static object SetPosition(Transform t, bool local, Vector3 v)
    {
        if (local) t.localPosition = v; else t.position = v;
        return v;
    }

    static void SetEuler(Transform t, bool local, Vector3 v)
    {
        if (local) t.localEulerAngles = v; else t.eulerAngles = v;
    }

    void Call(string key, object value)
    {
        object callback = args[key];
        if (callback == null) return;
        object param = args.ContainsKey(key + "params") ? args[key + "params"] : value;
        if (callback is Delegate d)
        {
            ParameterInfo[] ps = d.Method.GetParameters();
            object[] call = ps.Length == 0 ? null : new[] { Arg(param, ps[ps.Length - 1].ParameterType) };
            try { d.DynamicInvoke(call); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            return;
        }
        GameObject target = args[key + "target"] as GameObject ?? gameObject;
        if (param == null) target.SendMessage((string)callback, SendMessageOptions.DontRequireReceiver);
        else target.SendMessage((string)callback, param, SendMessageOptions.DontRequireReceiver);
    }

    static object Arg(object value, Type type)
    {
        if (value != null && type.IsPrimitive && value is IConvertible) return Convert.ChangeType(value, type);
        return value;
    }

    bool Flag(string key) { return args[key] is bool b && b; }

    static float Number(object value, float fallback) { return value is IConvertible ? Convert.ToSingle(value) : fallback; }

    static Vector3 Vec(object value, Vector3 fallback)
    {
        if (value is Vector3 v) return v;
        if (value is Vector2 w) return new Vector3(w.x, w.y, fallback.z);
        return fallback;
    }

    static Color ToColor(object value, Color fallback) { return value is Color c ? c : fallback; }

    static T Parse<T>(object value, T fallback) where T : struct
    {
        if (value is T t) return t;
        if (value is string s && Enum.TryParse(s, out t)) return t;
        return fallback;
    }
}
