/*
 * Holds the per-play values an effect reads: delay, speed, duration, strength, size, colour,
 * direction and text. Manipulators rewrite these fields in place, and Copy produces a separate
 * instance with the same values.
 */
using UnityEngine;

[System.Serializable]
public class GTJuiceEffectConfiguration
{
    public float delay;
    public float speed = 1f;
    public float duration = 1f;
    public float strength = 1f;
    public float size = 1f;
    public Color color = Color.white;
    /// <summary>
    /// The constructor calls Reset, which overwrites this zero with Vector3.one, so instances made
    /// with the parameterless constructor start with direction (1, 1, 1).
    /// </summary>
    public Vector3 direction = Vector3.zero;
    public string text = "";

    public GTJuiceEffectConfiguration()
    {
        Reset();
    }

    public GTJuiceEffectConfiguration(GTJuiceEffectConfiguration copy)
    {
        delay = copy.delay;
        speed = copy.speed;
        duration = copy.duration;
        strength = copy.strength;
        size = copy.size;
        color = copy.color;
        direction = copy.direction;
        text = copy.text;
    }

    public void Reset()
    {
        delay = 0f;
        speed = 1f;
        duration = 1f;
        strength = 1f;
        size = 1f;
        color = Color.white;
        direction = Vector3.one;
        text = "";
    }

    public GTJuiceEffectConfiguration Copy()
    {
        return new GTJuiceEffectConfiguration(this);
    }
}
