/*
 * Base class for effects shown on a UI canvas. Setup stores the source transform, the
 * configuration and a completion callback, then calls the subclass's OnSetup. From then on the
 * subclass's SetTime is given an elapsed time and a completion percent. EffectEndsAutomatically
 * reports whether the effect finishes on its own or waits until OnFinished is called.
 */
using System;
using UnityEngine;

public abstract class GTBaseCanvasEffect : MonoBehaviour
{
    [Header("References")]
    public Canvas canvas;
        
    protected Transform sourceObject;
    protected Vector2 uv;
    protected GTJuiceEffectConfiguration configuration;

    Action onFinished;

    /// <summary>
    /// Called at the end of Setup, so configuration and sourceObject are already assigned when it
    /// runs.
    /// </summary>
    protected abstract void OnSetup();
    public abstract bool EffectEndsAutomatically();
    public abstract void SetTime(float time, float percent);

    public void Setup(Transform sourceObject, GTJuiceEffectConfiguration configuration, Action onFinished)
    {
        this.sourceObject = sourceObject;
        this.configuration = configuration;
        this.onFinished = onFinished;
        OnSetup();
    }

    /// <summary>
    /// Runs the callback passed to Setup. It does nothing if no callback was given.
    /// </summary>
    public void OnFinished() => onFinished?.Invoke();

    /// <summary>
    /// Sets both anchors to the same normalized point of the parent rect and zeroes the offset, so
    /// the effect's pivot sits exactly at that point. The cast throws if this object has no
    /// RectTransform.
    /// </summary>
    public void SetUV(Vector2 uv)
    {
        RectTransform r = (RectTransform) transform;
        r.anchoredPosition = Vector2.zero;
        r.anchorMin = uv;
        r.anchorMax = uv;
    }
}
