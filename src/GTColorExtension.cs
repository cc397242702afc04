using UnityEngine;

public static class GTColorExtension
{
    /// <summary>
    /// The same colour with alpha a: image.color = image.color.seta(0.5f).
    /// </summary>
    public static Color seta(this Color color, float a) => new Color(color.r, color.g, color.b, a);
}
