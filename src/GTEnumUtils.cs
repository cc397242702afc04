using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Utility functions for enums.
/// </summary>
public static class GTEnumUtils
{
    /// <summary>
    /// Returns the values of an enum as a typed list.
    /// </summary>
    public static List<T> GetValuesList<T>()
    {
        List<T> list = new List<T>();
        // Enum.GetValues returns values sorted by their underlying number, and throws when T is
        // not an enum type.
        foreach (var item in System.Enum.GetValues(typeof(T)))
        {
            list.Add((T)item);
        }
        return list;
    }

    public static System.Array GetValues<T>() => System.Enum.GetValues(typeof(T));
}
