using UnityEngine;

/// <summary>
/// Utilities regarding hierarchies and what is active.
/// </summary>
public static class GTHierarchy
{
    /// <summary>
    /// Does the object this component is attached to still exist in the scene? (a.k.a. has it't been destroyed)
    /// </summary>
    public static bool ExistsObjectInScene(this Component component) => component.gameObject.ExistsObjectInScene();
    /// <summary>
    /// Prefab assets and destroyed objects have no valid scene, so this returns false for them.
    /// </summary>
    public static bool ExistsObjectInScene(this GameObject gameObject) => gameObject.scene.IsValid();
}
