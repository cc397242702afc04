using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static fields of a generic class exist once per closed type, so every T keeps its own instance
/// list.
/// </summary>
public abstract class GTSingletonBehaviour<T> : GTBaseAbstractSingletonBehaviour where T : GTSingletonBehaviour<T>
{
    private static List<T> instances = new List<T>();

    public static T I => GetInstance();
    /// <summary>
    /// Runs the full GetInstance lookup, so it can log the same warnings.
    /// </summary>
    public static bool HasInstance => I != null;

    protected override void DoRememberSingleton()
    {
        instances.Add(this as T);
    }

    public static T GetInstance(bool thisTypeOnly = false)
    {
        // Because the singleton may not get initialized before the first call
        if (Application.isPlaying) FindAllSingletons();

        if (instances.Count == 0)
        {
            // The last opportunity to get the instance from the scene
            T[] allInstances = Resources.FindObjectsOfTypeAll<T>();

            foreach (var foundInstance in allInstances)
            {
                if (!GTHierarchy.ExistsObjectInScene(foundInstance) || !foundInstance.enabled) continue;

                Debug.LogWarning("Instance of " + typeof(T) + " was not yet set. Found it, though!");

                foundInstance._RememberInstance();
                // This fallback only remembers and initializes; it does not call _Begin.
                foundInstance._Initialize();
            }
        }

        if (instances.Count == 1)
        {
            return ReturnUndestroyedAndEnabled(instances[0], thisTypeOnly);
        }
        else if (instances.Count > 1)
        {
            // We preferr instances with an activeInHierarchy flag.

            for (int i = 0; i < instances.Count; i++)
            {
                // A destroyed entry compares equal to null in Unity, so it sends the lookup down
                // the pruning path.
                if (instances[i] == null) return ReturnUndestroyedAndEnabled(instances[i], thisTypeOnly);
                if (instances[i].gameObject.activeInHierarchy) return instances[i];
            }

            return ReturnUndestroyedAndEnabled(instances[0], thisTypeOnly);
        }
        else if (!quitting)
        {
            Debug.LogWarning("Instance of " + typeof(T) + " does not exist or the component is inactive!");
        }

        return null;
    }

    private static T ReturnUndestroyedAndEnabled(T instanceToCheck, bool thisTypeOnly = false)
    {
        if (instanceToCheck != null && instanceToCheck.enabled) return instanceToCheck;

        // Destroyed entries are removed first so that the enabled check in the next line never
        // runs on a destroyed object.
        instances.RemoveAll((instance) => { return instance == null; });
        instances.RemoveAll((instance) => { return !instance.enabled; });

        if (!quitting)
        {
            Debug.LogWarning("Instance of " + typeof(T) + " was destroyed or the component deactivated! Trying to find a new one");
            // After pruning, every entry is non-null and enabled, so the retry returns one of them
            // or, with an empty list, tries the scene search once more.
            return GetInstance(thisTypeOnly);
        }

        return null;
    }
}
