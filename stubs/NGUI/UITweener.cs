// Replacement for NGUI's tweens and event delegates, written from the game's calls: only the members it uses.
using System;
using System.Collections.Generic;
using System.Reflection;
using AnimationOrTween;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    public MonoBehaviour target;
    public string methodName;
    Callback callback;

    public EventDelegate(Callback call)
    {
        target = call.Target as MonoBehaviour;
        methodName = call.Method.Name;
        if (target == null) callback = call;
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    bool Matches(Callback call) { return callback != null ? callback == call : target == (call.Target as MonoBehaviour) && methodName == call.Method.Name; }

    public void Execute()
    {
        if (callback != null) callback();
        else if (target != null) target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(target, null);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback call)
    {
        foreach (var del in list) if (del.Matches(call)) return del;
        var added = new EventDelegate(call);
        list.Add(added);
        return added;
    }

    public static bool Remove(List<EventDelegate> list, Callback call)
    {
        return list.RemoveAll(del => del.Matches(call)) > 0;
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (var del in list.ToArray())
        {
            try { del.Execute(); }
            catch (Exception e) { UnityEngine.Debug.LogException(e is TargetInvocationException ? e.InnerException : e); }
        }
    }
}

/// <summary>Plays once from factor 0 to 1 (forward) or back (reverse), then runs onFinished and disables itself;
/// a ping-pong tweener (the rope's swing) turns at each end and goes on.</summary>
public abstract class UITweener : MonoBehaviour
{
    /// <summary>
    /// NGUI's Style also has Loop, which restarts a tween from its beginning each time it ends;
    /// this stub has only Once and PingPong.
    /// </summary>
    public enum Style
    {
        Once,
        PingPong
    }

    public static UITweener current;

    public Style style = Style.Once;

    public float duration = 1;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    [SerializeField] float factor;
    [SerializeField] float amountPerDelta = 1;

    float AmountPerDelta
    {
        get
        {
            float speed = duration > 0 ? 1 / duration : 1000;
            return amountPerDelta < 0 ? -speed : speed;
        }
    }

    public Direction direction { get { return amountPerDelta < 0 ? Direction.Reverse : Direction.Forward; } }

    void Update()
    {
        float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        factor += AmountPerDelta * delta;
        if (style == Style.PingPong && (factor > 1 || factor < 0))
        {
            factor = factor > 1 ? 2 - factor : -factor;
            amountPerDelta = -amountPerDelta;
        }
        if (factor >= 0 && factor <= 1 && duration > 0)
        {
            Sample(factor, false);
            return;
        }
        factor = Mathf.Clamp01(factor);
        Sample(factor, true);
        UITweener before = current;
        current = this;
        EventDelegate.Execute(onFinished);
        current = before;
        // A callback that turns the tweener around keeps it playing.
        if ((factor == 1 && amountPerDelta > 0) || (factor == 0 && amountPerDelta < 0)) enabled = false;
    }

    /// <summary>
    /// NGUI passes the factor through the tween's easing method and animation curve before
    /// OnUpdate; here it goes on unchanged, so every tween moves linearly from its from value to
    /// its to value.
    /// </summary>
    public void Sample(float factor, bool isFinished) { OnUpdate(factor, isFinished); }

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    public void Play(bool forward)
    {
        amountPerDelta = forward ? 1 : -1;
        enabled = true;
    }

    /// <summary>Back to the start of the current direction, with that value applied.</summary>
    public void ResetToBeginning()
    {
        factor = amountPerDelta < 0 ? 1 : 0;
        Sample(factor, false);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>
    /// NGUI's Begin also sets style back to Once; this one keeps whatever style the component
    /// already had, so a ping-pong tweener stays ping-pong.
    /// </summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>() ?? go.AddComponent<T>();
        comp.duration = duration;
        comp.factor = 0;
        comp.amountPerDelta = 1;
        comp.enabled = true;
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 value
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Vector3.Lerp(from, to, factor); }

    /// <summary>
    /// With a duration of zero or less, NGUI's TweenPosition.Begin samples the end position at once
    /// and disables the tween; here that jump waits for the next Update.
    /// </summary>
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        var comp = Begin<TweenPosition>(go, duration);
        comp.from = comp.value;
        comp.to = pos;
        return comp;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor));
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished) { transform.localScale = Vector3.Lerp(from, to, factor); }
}

public class TweenHeight : UITweener
{
    public int from = 100;
    public int to = 100;

    public int value
    {
        get { return GetComponent<UIWidget>().height; }
        set { GetComponent<UIWidget>().height = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.RoundToInt(from * (1f - factor) + to * factor); }
}

public class TweenAlpha : UITweener
{
    public float from = 1;
    public float to = 1;

    public float value
    {
        get
        {
            var widget = GetComponent<UIWidget>();
            return widget != null ? widget.alpha : GetComponent<UIPanel>().alpha;
        }
        set
        {
            var widget = GetComponent<UIWidget>();
            if (widget != null) widget.alpha = value;
            else GetComponent<UIPanel>().alpha = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        var comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        return comp;
    }
}
