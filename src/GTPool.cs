using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places copies of prefabs and keeps removed copies inactive, to reuse them for the next copy of the same prefab
/// instead of instantiating and destroying objects all the time.
/// </summary>
public static class GTPool
{
    // The inactive copies that are ready for reuse, per prefab
    private static readonly Dictionary<GameObject, Stack<GameObject>> pooledCopies = new Dictionary<GameObject, Stack<GameObject>>();
    // The prefab of every copy that was placed, whether it is in use or pooled
    private static readonly Dictionary<GameObject, GameObject> prefabOfCopy = new Dictionary<GameObject, GameObject>();

    private static Transform poolRoot;

    /// <summary>
    /// Places an active copy of the prefab under the parent and returns the component of the copy.
    /// </summary>
    public static T placeCopy<T, P>(T prefab, P parent) where T : Component where P : Component
    {
        return PlaceCopyUnder(prefab, parent != null ? parent.transform : null);
    }

    /// <summary>
    /// Places an active copy of the prefab under the parent and returns the component of the copy.
    /// </summary>
    public static T placeCopy<T>(T prefab, GameObject parent) where T : Component
    {
        return PlaceCopyUnder(prefab, parent != null ? parent.transform : null);
    }

    private static T PlaceCopyUnder<T>(T prefab, Transform parent) where T : Component
    {
        GameObject prefabObject = prefab.gameObject;
        GameObject copy = TakePooledCopy(prefabObject);

        if (copy != null)
        {
            copy.transform.SetParent(parent, false);
            copy.SetActive(true);
            return copy.GetComponent<T>();
        }

        T newCopy = Object.Instantiate(prefab, parent);
        copy = newCopy.gameObject;
        copy.SetActive(true);
        if (copy.GetComponent<PoolableObject>() == null) copy.AddComponent<PoolableObject>();
        prefabOfCopy[copy] = prefabObject;

        return newCopy;
    }

    private static GameObject TakePooledCopy(GameObject prefab)
    {
        if (!pooledCopies.TryGetValue(prefab, out var copies)) return null;

        while (copies.Count > 0)
        {
            GameObject copy = copies.Pop();
            if (copy != null) return copy;
        }

        return null;
    }

    /// <summary>
    /// Takes the copy out of use and keeps it for reuse. Objects that were not placed by the pool are destroyed.
    /// </summary>
    public static void removeCopy(Component copy)
    {
        if (copy == null) return;
        removeCopy(copy.gameObject);
    }

    /// <summary>
    /// Takes the copy out of use and keeps it for reuse. Objects that were not placed by the pool are destroyed.
    /// </summary>
    public static void removeCopy(GameObject copy)
    {
        if (copy == null) return;

        if (!prefabOfCopy.TryGetValue(copy, out var prefab))
        {
            Object.Destroy(copy);
            return;
        }

        if (!pooledCopies.TryGetValue(prefab, out var copies))
        {
            copies = new Stack<GameObject>();
            pooledCopies.Add(prefab, copies);
        }

        // Already removed before
        if (copies.Contains(copy)) return;

        copy.SetActive(false);
        copy.transform.SetParent(GetPoolRoot(), false);
        copies.Push(copy);
    }

    /// <summary>
    /// Forgets the copy, as it is being destroyed.
    /// </summary>
    public static void notifyDestroying(GameObject copy)
    {
        if (!prefabOfCopy.TryGetValue(copy, out var prefab)) return;

        prefabOfCopy.Remove(copy);

        if (pooledCopies.TryGetValue(prefab, out var copies) && copies.Contains(copy))
        {
            var remaining = new List<GameObject>(copies);
            remaining.Remove(copy);
            remaining.Reverse();
            pooledCopies[prefab] = new Stack<GameObject>(remaining);
        }
    }

    private static Transform GetPoolRoot()
    {
        if (poolRoot == null)
        {
            GameObject root = new GameObject("GTPool");
            Object.DontDestroyOnLoad(root);
            poolRoot = root.transform;
        }

        return poolRoot;
    }
}
