/*
 * A position holder whose implicit Vector2 conversion and arithmetic operators let vertices be
 * used directly in vector maths on their positions. Each operator reads position, so a null vertex
 * throws.
 */
using UnityEngine;

public class Vertex2
{
    public Vector2 position;

    public static implicit operator Vector2(Vertex2 vert) => vert.position;
    public static Vector2 operator *(Vertex2 v, float value) => v.position * value;
    public static Vector2 operator /(Vertex2 v, float value) => v.position / value;
    public static Vector2 operator -(Vertex2 v1, Vertex2 v2) => v1.position - v2.position;
    public static Vector2 operator +(Vertex2 v1, Vertex2 v2) => v1.position + v2.position;
}
