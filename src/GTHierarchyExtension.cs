/*
 * Extension helpers for Unity GameObjects, Components and Transforms force a UI layout rebuild,
 * copy one component's members onto another by reflection, build a readable hierarchy path, reset
 * and match transforms, convert positions between objects' local spaces and find neighbouring
 * siblings. The GameObject and Component overloads forward to each other or reach the same
 * Transform, so the result does not depend on which handle is passed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = System.Random;

public static class GTHierarchyExtension
{
    public static void RebuildLayoutGroupImmediate ( this GameObject go, LayoutGroup layoutGroup, ContentSizeFitter contentSizeFitter )
    {
        // Only UI objects have a RectTransform; any other object returns without touching the
        // components.
        if ( ! ( go.transform is RectTransform ) )
        {
            return;
        }
        // Toggling the LayoutGroup and ContentSizeFitter off and on marks their layout dirty
        // through Unity's enable callbacks, so the forced rebuild that follows recomputes sizes
        // instead of reusing stale ones.
        layoutGroup.enabled = false;
        if ( contentSizeFitter != null )
        {
            contentSizeFitter.enabled = false;
            contentSizeFitter.enabled = true;
        }
        layoutGroup.enabled = true;
        LayoutRebuilder.ForceRebuildLayoutImmediate ( go.transform as RectTransform );
    }

    public static void RebuildLayoutGroupImmediate ( this Component component, LayoutGroup layoutGroup, ContentSizeFitter contentSizeFitter )
    {
        RebuildLayoutGroupImmediate ( component.gameObject, layoutGroup, contentSizeFitter );
    }

    public static T CopyValuesFrom<T> ( this Component comp, T other ) where T : Component
    {
        // Copying goes ahead only when both runtime types match exactly; otherwise default (null)
        // is returned and comp is left untouched.
        var type = comp.GetType ();
        if ( type != other.GetType () )
            return default;
        // DeclaredOnly limits each pass to the members the current type declares, and the loop
        // then steps to BaseType, so each level of the hierarchy is visited once.
        BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Default | BindingFlags.DeclaredOnly;
        while ( type != typeof ( MonoBehaviour ) && type != typeof ( Behaviour ) && type != typeof ( Component ) ) //If they're monobehaviors don't bother with it. They likely require references to other objects in their OnEnable that won't call when copying the script.
        {
            var pinfos = type.GetProperties ( flags );
            foreach ( var pinfo in pinfos )
            {
                if ( pinfo.CanWrite )
                {
                    try
                    {
                        pinfo.SetValue ( comp, pinfo.GetValue ( other, null ), null );
                    }
                    catch { } // In case of NotImplementedException being thrown. For some reason specifying that exception didn't seem to catch it, so I didn't catch anything specific.
                }
            }
            // Fields are set without the try-catch used for properties, so an exception from a
            // field copy propagates out of the method.
            var finfos = type.GetFields ( flags );
            foreach ( var finfo in finfos )
            {
                finfo.SetValue ( comp, finfo.GetValue ( other ) );
            }
            type = type.BaseType;
        }
        return comp as T;
    }

    public static Component AddComponent ( this GameObject go, Component source )
    {
        // The added component has the same runtime type as source, so the type check in
        // CopyValuesFrom passes and the copy proceeds.
        return go.AddComponent ( source.GetType () ).CopyValuesFrom ( source );
    }

    public static string GetPath ( this GameObject gameObject )
    {
        // Names are collected from the object up to its root and then reversed, so a leaf under
        // Canvas and Panel yields "Canvas > Panel > Leaf".
        var pathParts = new List<string> ();
        while ( gameObject != null )
        {
            pathParts.Add ( gameObject.name );
            gameObject = gameObject.transform.parent?.gameObject;
        }
        pathParts.Reverse ();
        return string.Join ( " > ", pathParts );
    }

    public static void ResetTransform ( this Component component )
    {
        // Position, scale and rotation are reset in local space, so the object sits exactly on its
        // parent's origin with no extra scale or turn.
        component.transform.localPosition = Vector3.zero;
        component.transform.localScale = Vector3.one;
        component.transform.localRotation = Quaternion.identity;
    }

    public static void ResetTransform ( this GameObject gameObject )
    {
        // Passes the Transform, which is itself a Component, to the overload above.
        ResetTransform ( gameObject.transform );
    }

    public static Vector3 LocalPositionWithin ( this GameObject thisObject, Component otherObject )
    {
        // Returns this object's world position expressed in otherObject's local space; the four
        // overloads differ only in the handle types they accept.
        return otherObject.transform.InverseTransformPoint ( thisObject.transform.position );
    }

    public static Vector3 LocalPositionWithin ( this Component thisObject, Component otherObject )
    {
        return otherObject.transform.InverseTransformPoint ( thisObject.transform.position );
    }

    public static Vector3 LocalPositionWithin ( this GameObject thisObject, GameObject otherObject )
    {
        return otherObject.transform.InverseTransformPoint ( thisObject.transform.position );
    }

    public static Vector3 LocalPositionWithin ( this Component thisObject, GameObject otherObject )
    {
        return otherObject.transform.InverseTransformPoint ( thisObject.transform.position );
    }

    public static Vector3 LocalPointWithin ( this Component source, Vector3 point, Component destination )
    {
        // point is read in source's local space, lifted to world space and then expressed in
        // destination's local space; e.g. (0,1,0) under an unrotated, unscaled source at world
        // (5,0,0) becomes (5,1,0) for an unrotated, unscaled destination at the origin.
        return destination.transform.InverseTransformPoint ( source.transform.TransformPoint ( point ) );
    }

    public static Vector3 LocalPointWithin ( this Component source, Vector3 point, GameObject destination )
    {
        return destination.transform.InverseTransformPoint ( source.transform.TransformPoint ( point ) );
    }

    public static Vector3 LocalPointWithin ( this GameObject source, Vector3 point, GameObject destination )
    {
        return destination.transform.InverseTransformPoint ( source.transform.TransformPoint ( point ) );
    }
    public static Vector3 LocalPointWithin ( this GameObject source, Vector3 point, Component destination )
    {
        return destination.transform.InverseTransformPoint ( source.transform.TransformPoint ( point ) );
    }


    public static GameObject GetPreviousSibling ( this GameObject go )
    {
        var index = go.transform.GetSiblingIndex ();
        // Index 0 has no previous sibling.
        if ( index <= 0 )
        {
            return null;
        }
        // Root objects have no parent Transform, so their siblings come from the scene's root
        // list, indexed by the same sibling index.
        return go.transform.parent == null ? go.scene.GetRootGameObjects () [ index - 1 ] : go.transform.parent.GetChild ( index - 1 ).gameObject;
    }
    public static GameObject GetNextSibling ( this GameObject go )
    {
        int index = go.transform.GetSiblingIndex ();
        // The last valid index is one less than the scene's root count for roots, or one less than
        // the parent's child count otherwise; at or past it there is no next sibling.
        if ( index >= ( go.transform.parent == null ? go.scene.rootCount : go.transform.parent.childCount ) - 1 )
        {
            return null;
        }
        return go.transform.parent == null ? go.scene.GetRootGameObjects () [ index + 1 ] : go.transform.parent.GetChild ( index + 1 ).gameObject;
    }

    public static GameObject GetPreviousSibling ( this Component component )
    {
        return component.gameObject.GetPreviousSibling ();
    }
    public static GameObject GetNextSibling ( this Component component )
    {
        return component.gameObject.GetNextSibling ();
    }

    public static void Match ( this Transform matcher, Transform with )
    {
        // Position and rotation are copied in world space.
        matcher.position = with.position;
        matcher.rotation = with.rotation;
        // localScale is relative to the parent, so the target's world scale is converted into the
        // parent's space; e.g. with.lossyScale (4,4,4) under an unrotated parent of scale 2 gives
        // localScale (2,2,2).
        matcher.localScale = matcher.parent == null ? with.lossyScale : matcher.parent.InverseTransformVector ( with.lossyScale );
    }

    static Random rng = new Random ();
}
