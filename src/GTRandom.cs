using UnityEngine;

/// <summary>
/// Short forms over UnityEngine.Random, so every random draw of the toolkit goes through the
/// engine's seedable generator.
/// </summary>
public static class GTRandom
{
    /// <summary>
    /// A float from min to max (both included), as UnityEngine.Random.Range.
    /// </summary>
    public static float Range(float min, float max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    /// <summary>
    /// An int from min (included) to max (excluded), as UnityEngine.Random.Range; min when they are
    /// equal.
    /// </summary>
    public static int Range(int min, int max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    /// <summary>
    /// A float between minMax.x and minMax.y, for ranges stored as a Vector2 (see [MinMax]).
    /// </summary>
    public static float Range(Vector2 minMax)
    {
        return Range(minMax.x, minMax.y);
    }

    /// <summary>
    /// A float from -amplitude to +amplitude, e.g. a random change of a duration.
    /// </summary>
    public static float Symmetrical(float amplitude)
    {
        return Range(-amplitude, amplitude);
    }

    /// <summary>
    /// True or false, each half of the time.
    /// </summary>
    public static bool Boolean()
    {
        return UnityEngine.Random.value < 0.5f;
    }
}
