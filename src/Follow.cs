/*
 * Each LateUpdate, in edit mode too, places this transform at toFollow's position plus offset and
 * optionally copies its rotation. The offset goes through the parent's TransformVector, so it
 * scales and rotates with the parent. For example, offset (0,1,0) under a parent scaled 2 lands 2
 * units above. An axis whose follow flag is off keeps its current world coordinate.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Follow : MonoBehaviour
{
    public Transform toFollow;

    public Vector3 offset;
    public bool followX = true, followY = true, followZ = true, followRotation = true;

    /// <summary>
    /// Enable and disable both snap the position at once instead of waiting for the next
    /// LateUpdate.
    /// </summary>
    void OnEnable()
    {
        LateUpdate();
    }

    void OnDisable()
    {
        LateUpdate();
    }

    void LateUpdate()
    {
        if (toFollow == null)
            return;

        Vector3 newPosition = toFollow.position + (transform.parent != null ? transform.parent.TransformVector(offset) : offset);

        if (!followX)
            newPosition.x = transform.position.x;
        if (!followY)
            newPosition.y = transform.position.y;
        if (!followZ)
            newPosition.z = transform.position.z;

        transform.position = newPosition;

        if (followRotation)
            transform.rotation = toFollow.rotation;
    }
}
