// Stand-in for iTween: ScaleFrom and ShakePosition animate a GameObject on the engine stand-in's frames
// (paused while it is inactive, ended when it is destroyed); RotateUpdate eases a rotation on each call.
using System;
using System.Collections;
using UnityEngine;

public class iTween : IAnimation
{
    public enum EaseType { easeOutExpo, linear, easeOutElastic }

    readonly GameObject target;
    readonly float time;
    readonly Action<float> apply;
    float elapsed;

    iTween(GameObject target, float time, Action<float> apply)
    {
        this.target = target;
        this.time = time;
        this.apply = apply;
        Engine.animations.Add(this);
    }

    bool IAnimation.Step(float deltaTime)
    {
        if (target == null) return false;
        if (!target.activeInHierarchy) return true;
        elapsed += deltaTime;
        apply(Mathf.Clamp01(elapsed / time));
        return elapsed < time;
    }

    static float Ease(EaseType ease, float t)
    {
        if (t >= 1) return 1;
        switch (ease)
        {
            case EaseType.linear: return t;
            case EaseType.easeOutElastic: return MathF.Pow(2, -10 * t) * MathF.Sin((t * 10 - 0.75f) * 2 * MathF.PI / 3) + 1;
            default: return 1 - MathF.Pow(2, -10 * t);
        }
    }

    /// <summary>Pairs of name and value.</summary>
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    /// <summary>Sets the scale at once and animates it back to the present scale.</summary>
    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        Transform t = target.transform;
        Vector3 end = t.localScale, start = (Vector3)args["scale"];
        EaseType ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
        t.localScale = start;
        new iTween(target, (float)args["time"], p => t.localScale = Vector3.Lerp(start, end, Ease(ease, p)));
    }

    public static void ScaleFrom(GameObject target, Vector3 scale, float time) => ScaleFrom(target, Hash("scale", scale, "time", time));

    /// <summary>Shakes the position by up to amount, less and less, and puts it back.</summary>
    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        Transform t = target.transform;
        Vector3 origin = t.position;
        new iTween(target, time, p =>
        {
            float left = p >= 1 ? 0 : 1 - p;
            t.position = origin + new Vector3(amount.x * UnityEngine.Random.Range(-1f, 1f), amount.y * UnityEngine.Random.Range(-1f, 1f),
                amount.z * UnityEngine.Random.Range(-1f, 1f)) * left;
        });
    }

    /// <summary>
    /// Meant to be called on every frame: turns the rotation a part of the way to the given angles, so that
    /// it gets there within about the given time, and sets it there once it is within half a degree.
    /// </summary>
    public static void RotateUpdate(GameObject target, Vector3 rotation, float time)
    {
        Transform t = target.transform;
        Vector3 current = t.eulerAngles;
        float part = 1 - MathF.Exp(-6 * Time.deltaTime / time);
        float Turn(float from, float to)
        {
            float delta = Mathf.DeltaAngle(from, to);
            return Mathf.Abs(delta) < 0.5f ? to : from + delta * part;
        }
        t.rotation = Quaternion.Euler(Turn(current.x, rotation.x), Turn(current.y, rotation.y), Turn(current.z, rotation.z));
    }
}
