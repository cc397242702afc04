using UnityEngine;

public static class GTTime
{
    /// <summary>
    /// Frames longer than this count as this long, so a hitch (loading, a breakpoint) doesn't make
    /// everything jump.
    /// </summary>
    public const float MaxDeltaTime = 0.1f;

    /// <summary>
    /// The fraction of the remaining distance to move this frame when easing towards a target at the
    /// given speed: value += (target - value) * GTTime.safeDelta(speed). The frame time is clamped to
    /// MaxDeltaTime and the result to 1, so the value never passes the target. With speed 5 and a
    /// frame of 0.02 s it gives 0.1.
    /// </summary>
    public static float safeDelta(float speed)
    {
        return Mathf.Clamp01(Mathf.Min(Time.deltaTime, MaxDeltaTime) * speed);
    }
}
