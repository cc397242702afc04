using UnityEngine;

/// <summary>
/// Finding loaded objects and assets.
/// </summary>
public static class GTResources
{
    /// <summary>
    /// All loaded objects of the type: assets as well as objects in the scenes, active or not. Callers that want
    /// scene objects only check <see cref="GTHierarchy.ExistsObjectInScene(Component)"/>.
    /// </summary>
    public static T[] FindObjectsOfTypeAll<T>() where T : Object
    {
        return Resources.FindObjectsOfTypeAll<T>();
    }
}
