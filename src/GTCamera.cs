using UnityEngine;

/// <summary>
/// Conversions between world, screen (pixels) and UV (0..1 over the screen) positions, using the
/// main camera.
/// </summary>
public static class GTCamera
{
    /// <summary>
    /// The camera that renders the world; null when there is none.
    /// </summary>
    public static Camera GetCameraComponent()
    {
        return Camera.main;
    }

    /// <summary>
    /// The screen position in pixels of a world position.
    /// </summary>
    public static Vector2 WorldToScreen(Vector3 worldPosition)
    {
        return RectTransformUtility.WorldToScreenPoint(GetCameraComponent(), worldPosition);
    }

    /// <summary>
    /// The position of a world position on the screen, 0..1 from the bottom left.
    /// </summary>
    public static Vector2 WorldToUV(Vector3 worldPosition)
    {
        return ScreenToUV(WorldToScreen(worldPosition));
    }

    /// <summary>
    /// A screen position in pixels as 0..1 from the bottom left.
    /// </summary>
    public static Vector2 ScreenToUV(Vector2 screenPosition)
    {
        return new Vector2(screenPosition.x / Screen.width, screenPosition.y / Screen.height);
    }
}
