/*
 * Serializable float range with clamping and a normalised position inside it; the constructor also
 * copies min and max into minLimit and maxLimit.
 */
using System;
using UnityEngine;

[Serializable]
public struct MinMaxF {
    public float min;
    public float max;

    public float minLimit;
    public float maxLimit;

    public MinMaxF(float min, float max) {
        this.min = min;
        this.max = max;
        
        minLimit = min;
        maxLimit = max;
    }

    public float Length() => max - min;
    public float Clamp(float value) => Mathf.Clamp(value, min, max);
    public float ClampedPercentage(float value) {
        float mag = Length();
        // Zero length returns Mathf.Epsilon instead of dividing by zero.
        if (mag == 0) {
            return Mathf.Epsilon;
        }
        return (Clamp(value) - min) / mag;
    }
}
