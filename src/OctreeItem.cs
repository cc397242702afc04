using UnityEngine;

/// <summary>
/// Something an Octree can hold: a position with a size (a radius around it). Size 0 is a point.
/// </summary>
public interface OctreeItem
{
    Vector3 GetPosition();
    float GetSize();
}
