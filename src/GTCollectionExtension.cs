using System;
using System.Collections.Generic;

/// <summary>
/// Loops over collections and dictionaries as one call. On a dictionary, the "Item" forms work on
/// the values.
/// </summary>
public static class GTCollectionExtension
{
    /// <summary>
    /// Walks a copy of the collection, so the action may add to it or remove from it (a listener
    /// that unregisters itself while being called).
    /// </summary>
    public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action)
    {
        List<T> items = ListPool<T>.Get();
        items.AddRange(collection);
        for (int i = 0; i < items.Count; i++)
        {
            action(items[i]);
        }
        ListPool<T>.Put(items);
    }

    public static void ForEach<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, Action<TKey, TValue> action)
    {
        foreach (KeyValuePair<TKey, TValue> pair in dictionary)
        {
            action(pair.Key, pair.Value);
        }
    }

    /// <summary>
    /// Same as ForEach: walks a copy, so the action may change the collection.
    /// </summary>
    public static void ForEachItem<T>(this IEnumerable<T> collection, Action<T> action)
    {
        ForEach(collection, action);
    }

    public static void ForEachItem<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, Action<TValue> action)
    {
        foreach (TValue value in dictionary.Values)
        {
            action(value);
        }
    }

    /// <summary>
    /// Calls action with each index and the item at it, in order.
    /// </summary>
    public static void For<T>(this IList<T> list, Action<int, T> action)
    {
        for (int i = 0; i < list.Count; i++)
        {
            action(i, list[i]);
        }
    }

    /// <summary>
    /// True when the check holds for every item (so also for no items). Stops at the first item
    /// that fails.
    /// </summary>
    public static bool AllTrueForItems<T>(this IEnumerable<T> collection, Func<T, bool> check)
    {
        foreach (T item in collection)
        {
            if (!check(item))
                return false;
        }
        return true;
    }

    /// <summary>
    /// True when the check fails for at least one value of the dictionary.
    /// </summary>
    public static bool SomeFalseForItems<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, Func<TValue, bool> check)
    {
        foreach (TValue value in dictionary.Values)
        {
            if (!check(value))
                return true;
        }
        return false;
    }
}
