/*
 * Serializable class with no fields; an instance carries no data.
 */
using System;

[Serializable]
public class Nothing {
    public Nothing() {
    }
}
