// Stand-in for the LeanTween library (global LeanTween and LTDescr): the tweens the game starts,
// linear over the engine's frames, ending on the exact end value, then the completion.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LTDescr
{
    internal GameObject target;
    internal float time;
    internal float elapsed;
    internal Action<float> apply;
    internal Action onComplete;

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }
}

public static class LeanTween
{
    internal static List<LTDescr> tweens = new List<LTDescr>();

    private static LTDescr Add(GameObject target, float time, Action<float> apply)
    {
        LTDescr tween = new LTDescr { target = target, time = time, apply = apply };
        tweens.Add(tween);
        return tween;
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 from = gameObject.transform.position;
        return Add(gameObject, time, t => gameObject.transform.position = Vector3.Lerp(from, to, t));
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 from = gameObject.transform.localPosition;
        return Add(gameObject, time, t => gameObject.transform.localPosition = Vector3.Lerp(from, to, t));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 from = gameObject.transform.localScale;
        return Add(gameObject, time, t => gameObject.transform.localScale = Vector3.Lerp(from, to, t));
    }

    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
    {
        float from = gameObject.transform.localRotation.z;
        // Only axis.z counts, and the angle is added straight into the quaternion's z component
        // with the other components left at zero, unlike LeanTween, which turns the object by add
        // degrees about the axis.
        return Add(gameObject, time, t => gameObject.transform.localRotation = new Quaternion { z = from + add * axis.z * t });
    }

    /// <summary>Drops the object's tweens without completing them.</summary>
    public static void cancel(GameObject gameObject) => cancel(gameObject, false);

    /// <summary>Drops the object's tweens; with callOnComplete, each one's completion runs.</summary>
    public static void cancel(GameObject gameObject, bool callOnComplete)
    {
        foreach (LTDescr tween in tweens.Where(t => t.target == gameObject).ToList())
        {
            tweens.Remove(tween);
            if (callOnComplete)
            {
                tween.onComplete?.Invoke();
            }
        }
    }

    internal static void Advance(float dt)
    {
        foreach (LTDescr tween in tweens.ToList().Where(t => tweens.Contains(t)))
        {
            tween.elapsed += dt;
            bool done = tween.elapsed >= tween.time;
            tween.apply(done ? 1f : tween.elapsed / tween.time);
            if (done)
            {
                tweens.Remove(tween);
                tween.onComplete?.Invoke();
            }
        }
    }
}
