/*
 * Static classes that re-expose common constant Vector2, Vector3 and Vector4 values from
 * UnityEngine under short class names. Each field is readonly and set once from the matching Unity
 * property.
 */
using UnityEngine;

/// <summary>
/// Only one and zero are provided for four-component vectors.
/// </summary>
public class V4 {
    public static readonly Vector4 one = Vector4.one;
    public static readonly Vector4 zero = Vector4.zero;
}

public class V3 {
    public static readonly Vector3 one = Vector3.one;
    public static readonly Vector3 up = Vector3.up;
    public static readonly Vector3 down = Vector3.down;
    public static readonly Vector3 left = Vector3.left;
    public static readonly Vector3 right = Vector3.right;
    public static readonly Vector3 forward = Vector3.forward;
    public static readonly Vector3 back = Vector3.back;
    public static readonly Vector3 zero = Vector3.zero;
}

public class V2 {
    public static readonly Vector2 one = Vector2.one;
    public static readonly Vector2 up = Vector2.up;
    public static readonly Vector2 down = Vector2.down;
    public static readonly Vector2 left = Vector2.left;
    public static readonly Vector2 right = Vector2.right;
    public static readonly Vector2 zero = Vector2.zero;
}
